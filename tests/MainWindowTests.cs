/*
 * Checks that the main window's size and position survive a restart. Each restart builds a new
 * service provider over the same temporary data folder. App.SaveAll is called after each close and
 * before the next provider is built. The announcement call answers with an empty list.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using SRAFrontend.Desktop;
using SRAFrontend.Desktop.Views;

namespace SRAFrontend.Tests;

public class MainWindowTests
{
    [AvaloniaFact]
    public void ClosedWindowsGeometryComesBackAfterARestart()
    {
        var backend = new FakeBackend().Answer("GET announcements", "[]");
        var folder = Directory.CreateTempSubdirectory("sra-test").FullName;
        var services = TestApp.Services(backend, folder);
        var window = services.Get<MainWindow>();
        window.Show();
        window.Width = 900;
        window.Height = 640;
        window.Position = new PixelPoint(120, 80);
        window.Close();
        App.SaveAll(services);

        services = TestApp.Services(backend, folder);
        var restarted = services.Get<MainWindow>();
        restarted.Show();
        // RunJobs lets queued UI work finish before the geometry is checked.
        Dispatcher.UIThread.RunJobs();

        Assert.Equal((900, 640), (restarted.Width, restarted.Height));
        Assert.Equal(new PixelPoint(120, 80), restarted.Position);

        // A window closed while minimized reopens in the Normal state at its last normal position,
        // 120,80.
        restarted.WindowState = WindowState.Minimized;
        restarted.Close();
        App.SaveAll(services);
        var again = TestApp.Services(backend, folder).Get<MainWindow>();
        again.Show();
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(WindowState.Normal, again.WindowState);
        Assert.Equal(new PixelPoint(120, 80), again.Position);
    }
}
