using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using SRAFrontend.Desktop.Controls;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Desktop.Views;
using SRAFrontend.Services;
using SukiUI.Controls;
using SukiUI.Dialogs;

namespace SRAFrontend.Desktop;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var services = BuildServices(SettingsService.DefaultDataFolder, new HttpClientHandler());
            desktop.MainWindow = services.GetRequiredService<MainWindow>();
            desktop.Exit += (_, _) => SaveAll(services);
        }

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// The program's services, view models and main window, with its data in the given folder and
    /// the backend reached through the given handler.
    /// </summary>
    public static ServiceProvider BuildServices(string dataFolder, HttpMessageHandler backendHandler)
    {
        var services = new ServiceCollection();
        services.AddSingleton(new SettingsService(dataFolder));
        services.AddSingleton(provider => new BackendService(new HttpClient(backendHandler)
        {
            BaseAddress = new Uri(provider.GetRequiredService<SettingsService>().Settings.BackendUrl),
            // A run's call answers only when the run ends.
            Timeout = Timeout.InfiniteTimeSpan
        }));
        services.AddSingleton<ConfigService>();
        services.AddSingleton<SukiToastManager>();
        services.AddSingleton<SukiDialogManager>();
        services.AddSingleton<ControlPanelViewModel>();
        services.AddSingleton<PageViewModel, TaskPageViewModel>();
        services.AddSingleton<PageViewModel, ExtensionPageViewModel>();
        services.AddSingleton<PageViewModel, SettingsPageViewModel>();
        services.AddSingleton<MainWindowViewModel>();
        services.AddTransient(provider => new MainWindow(provider.GetRequiredService<SettingsService>())
        {
            DataContext = provider.GetRequiredService<MainWindowViewModel>()
        });
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Saves the settings, the current config and the cache; runs when the program exits.
    /// </summary>
    public static void SaveAll(IServiceProvider services)
    {
        services.GetRequiredService<SettingsService>().Save();
        services.GetRequiredService<ConfigService>().SaveAll();
    }
}
