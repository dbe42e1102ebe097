using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Interactivity;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Utils;

namespace SRAFrontend.Desktop.Views;

public partial class ExtensionPageView : UserControl
{
    public ExtensionPageView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        if (DataContext is not ExtensionPageViewModel vm)
        {
            return;
        }

        vm.LoadExtensionsCommand.Execute(null);
    }

    private void Button_OnClick(object? sender, RoutedEventArgs e)
    {
        UrlUtil.OpenUrl("https://friend-lookup.example/");
    }
}
