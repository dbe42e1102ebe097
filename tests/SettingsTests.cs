/*
 * Tests capturing the stop-task hotkey on the settings page. ShowPage shows the page, finds the
 * one button labelled with the current key, focuses it and runs its command so that the page waits
 * for a key. Each test then sends a single key press to the window.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Desktop.Views;
using SRAFrontend.Services;

namespace SRAFrontend.Tests;

public class SettingsTests
{
    private static (Window Window, Button KeyButton, SettingsService Settings) ShowPage()
    {
        var services = TestApp.Services(new FakeBackend());
        var window = new Window { Content = new SettingsPageView { DataContext = services.Page<SettingsPageViewModel>() } };
        window.Show();
        // Single fails unless exactly one button reads F9, so F9 has to be the starting stop key.
        var keyButton = window.GetVisualDescendants().OfType<Button>().Single(b => b.Content as string == "F9");
        // Avalonia sends key events to the focused element, so focusing the button lets the
        // window-level key press reach the capture.
        keyButton.Focus();
        keyButton.Command!.Execute(null);
        return (window, keyButton, services.Get<SettingsService>());
    }

    [AvaloniaFact]
    public void NextKeyPressedBecomesTheStopKey()
    {
        var (window, keyButton, settings) = ShowPage();

        // The pressed key becomes both the button label and the StopTask entry in the settings.
        window.KeyPress(Key.F12, RawInputModifiers.None, PhysicalKey.F12, null);

        Assert.Equal("F12", keyButton.Content);
        Assert.Equal("F12", settings.Settings.Hotkeys["StopTask"]);
    }

    [AvaloniaFact]
    public void EscapeCancelsAndKeepsTheOldKey()
    {
        var (window, keyButton, settings) = ShowPage();

        // Escape ends the capture and leaves the key unchanged in both places.
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);

        Assert.Equal("F9", keyButton.Content);
        Assert.Equal("F9", settings.Settings.Hotkeys["StopTask"]);
    }
}
