// A plain stand-in for the SukiUI control library, which the package registry here doesn't serve.
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Metadata;
using Avalonia.Threading;

[assembly: XmlnsDefinition("https://github.com/kikipoulet/SukiUI", "SukiUI.Controls")]
[assembly: XmlnsDefinition("https://github.com/kikipoulet/SukiUI", "SukiUI.Dialogs")]

namespace SukiUI.Controls;

// Templates and styles are in SukiTheme.axaml.
public class SukiWindow : Window
{
    // Window would give subclasses (the app's window) its own style key, and so its template.
    protected override Type StyleKeyOverride => typeof(SukiWindow);
    public AvaloniaList<Control> Hosts { get; } = [];
    public AvaloniaList<Control> RightWindowTitleBarControls { get; } = [];
}

public class SukiSideMenu : ItemsControl
{
    public static readonly StyledProperty<object?> HeaderContentProperty = AvaloniaProperty.Register<SukiSideMenu, object?>(nameof(HeaderContent));
    public static readonly StyledProperty<object?> FooterContentProperty = AvaloniaProperty.Register<SukiSideMenu, object?>(nameof(FooterContent));
    public static readonly StyledProperty<object?> SelectedItemProperty = AvaloniaProperty.Register<SukiSideMenu, object?>(nameof(SelectedItem));
    public object? HeaderContent { get => GetValue(HeaderContentProperty); set => SetValue(HeaderContentProperty, value); }
    public object? FooterContent { get => GetValue(FooterContentProperty); set => SetValue(FooterContentProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

    // When the items change, the first is selected unless the selected one is still there.
    public SukiSideMenu() => Items.CollectionChanged += (_, _) =>
    {
        if (SelectedItem is null || !Items.Contains(SelectedItem))
            SelectedItem = ItemCount > 0 ? Items[0] : null;
    };
}

public class SukiSideMenuItem : TemplatedControl
{
    public static readonly StyledProperty<object?> HeaderProperty = AvaloniaProperty.Register<SukiSideMenuItem, object?>(nameof(Header));
    public static readonly StyledProperty<object?> IconProperty = AvaloniaProperty.Register<SukiSideMenuItem, object?>(nameof(Icon));
    public object? Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public object? Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
}

public class GlassCard : ContentControl
{
    public static readonly StyledProperty<bool> IsInteractiveProperty = AvaloniaProperty.Register<GlassCard, bool>(nameof(IsInteractive));
    public bool IsInteractive { get => GetValue(IsInteractiveProperty); set => SetValue(IsInteractiveProperty, value); }
}

public class GroupBox : HeaderedContentControl;

public class BusyArea : ContentControl
{
    public static readonly StyledProperty<bool> IsBusyProperty = AvaloniaProperty.Register<BusyArea, bool>(nameof(IsBusy));
    public static readonly StyledProperty<string?> BusyTextProperty = AvaloniaProperty.Register<BusyArea, string?>(nameof(BusyText));
    public bool IsBusy { get => GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public string? BusyText { get => GetValue(BusyTextProperty); set => SetValue(BusyTextProperty, value); }
}

public sealed class SukiToast(string title, string content)
{
    public string Title { get; } = title;
    public string Content { get; } = content;
}

public class SukiToastManager
{
    public ObservableCollection<SukiToast> Toasts { get; } = [];

    // From any thread: the toast is added on the UI thread and taken away 4 seconds later.
    public void Queue(string title, string content) => Dispatcher.UIThread.Post(() =>
    {
        var toast = new SukiToast(title, content);
        Toasts.Add(toast);
        DispatcherTimer.RunOnce(() => Toasts.Remove(toast), TimeSpan.FromSeconds(4));
    });
}

public class SukiToastHost : ItemsControl
{
    public static readonly StyledProperty<SukiToastManager?> ManagerProperty = AvaloniaProperty.Register<SukiToastHost, SukiToastManager?>(nameof(Manager));
    public SukiToastManager? Manager { get => GetValue(ManagerProperty); set => SetValue(ManagerProperty, value); }

    static SukiToastHost() => ManagerProperty.Changed.AddClassHandler<SukiToastHost>((h, _) => h.ItemsSource = h.Manager?.Toasts);
}
