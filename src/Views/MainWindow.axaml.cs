using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Models;
using SRAFrontend.Services;
using Serilog;
using SukiUI.Controls;

namespace SRAFrontend.Desktop.Views;

public partial class MainWindow : SukiWindow
{
    private readonly SettingsService? _settingsService;

    // Avalonia XAML loader requires a public parameterless constructor
    public MainWindow() => InitializeComponent();

    // DI-resolved constructor
    public MainWindow(SettingsService settingsService)
    {
        _settingsService = settingsService;
        InitializeComponent();

        Closing += OnClosing;
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        // This is null when the parameterless constructor was used, and nothing is restored.
        if (_settingsService is null)
            return;

        var display = _settingsService.Settings.Display;
        if (display.IsRememberWindow)
        {
            // An out-of-range stored value falls back to Normal instead of being cast to an
            // undefined state.
            var state = Enum.IsDefined(typeof(WindowState), display.WindowState)
                ? (WindowState)display.WindowState
                : WindowState.Normal;

            if (state is not (WindowState.Maximized or WindowState.FullScreen))
            {
                // Apply size first so Position is not clamped during move
                if (display is { WindowWidth: > 0, WindowHeight: > 0 })
                {
                    Width  = display.WindowWidth;
                    Height = display.WindowHeight;
                }

                // A position of (0,0) counts as never saved, so the window keeps CenterScreen
                // placement, and a window really closed at (0,0) is centered again.
                if (display.WindowPositionX != 0 || display.WindowPositionY != 0)
                    Position = new PixelPoint(display.WindowPositionX, display.WindowPositionY);
            }

            // Set state last (after position/size)
            WindowState = state;
        }

        (DataContext as MainWindowViewModel)?.InitializeAsync();
    }

    private void OnClosing(object? sender, EventArgs e)
    {
        if (_settingsService is null)
            return;

        var display = _settingsService.Settings.Display;
        if (!display.IsRememberWindow)
            return;

        // A minimized close saves nothing, so the window never comes back minimized or at its
        // off-screen minimized position; maximized closes save the state and keep the last normal
        // bounds.
        if (WindowState == WindowState.Minimized)
            return;

        display.WindowState = (int)WindowState;

        // Only save geometry when in a restorable state
        if (WindowState is not (WindowState.Maximized or WindowState.FullScreen))
        {
            display.WindowPositionX = Position.X;
            display.WindowPositionY = Position.Y;
            display.WindowWidth     = Width;
            display.WindowHeight    = Height;
        }
    }
}
