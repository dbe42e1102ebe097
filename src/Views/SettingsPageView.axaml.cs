/*
 * Builds the settings page's hotkey rows in code and passes key presses to the page's view model.
 * Each row is a four-column grid whose icon text, display text, current key and two commands are
 * bound to one HotkeyViewModel. Key presses tunnel through this view first, and when the
 * SettingsPageViewModel reports it consumed a key, the event is marked handled so inner controls
 * never see it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using SRAFrontend.Desktop.ViewModels;

namespace SRAFrontend.Desktop.Views;

public partial class SettingsPageView : UserControl
{
    public SettingsPageView()
    {
        InitializeComponent();
        // The template ignores its arguments, so the row's bindings resolve against each row's
        // DataContext, which is the list item.
        HotkeyList.ItemTemplate = new FuncDataTemplate<HotkeyViewModel>((_, _) => BuildTree());
        // Tunnels, so a key waited for reaches the row before the focused key button takes it.
        AddHandler(KeyDownEvent, OnPreviewKeyDown, RoutingStrategies.Tunnel);
    }

    private void OnPreviewKeyDown(object? sender, KeyEventArgs e)
    {
        // If DataContext is not a SettingsPageViewModel, or OnKeyPressed returns false, the key
        // keeps routing normally.
        if (DataContext is SettingsPageViewModel viewModel && viewModel.OnKeyPressed(e.Key))
            e.Handled = true;
    }

    private static Control BuildTree()
    {
        // The icon, key button and reset button size to their content, and the star column gives
        // the display text the remaining width.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,Auto"),
            Margin = new Thickness(0, 0, 0, 4)
        };

        var iconLabel = new Label();
        Grid.SetColumn(iconLabel, 0);
        iconLabel.Classes.Add("Icon");
        iconLabel.Bind(ContentControl.ContentProperty, new Binding("IconText"));
        grid.Children.Add(iconLabel);

        var displayLabel = new Label();
        Grid.SetColumn(displayLabel, 1);
        displayLabel.Bind(ContentControl.ContentProperty, new Binding("DisplayText"));
        grid.Children.Add(displayLabel);

        var keyButton = new Button { MinWidth = 100 };
        Grid.SetColumn(keyButton, 2);
        keyButton.Bind(ContentControl.ContentProperty, new Binding("CurrentKey"));
        keyButton.Bind(Button.CommandProperty, new Binding("ModifyKeyCommand"));
        grid.Children.Add(keyButton);

        var resetButton = new Button();
        Grid.SetColumn(resetButton, 3);
        resetButton.Classes.Add("Icon");
        // The font is replaced only when the "Phosphor" resource exists and is a FontFamily;
        // otherwise the glyph renders in the inherited font.
        if (Application.Current is { } application &&
            application.TryFindResource("Phosphor", out var font) &&
            font is FontFamily fontFamily)
        {
            resetButton.FontFamily = fontFamily;
        }
        resetButton.Content = "\uE036";
        resetButton.Bind(Button.CommandProperty, new Binding("ResetToDefaultCommand"));
        grid.Children.Add(resetButton);

        return grid;
    }
}
