// A plain stand-in for the SukiUI control library, which the package registry here doesn't serve.
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace SukiUI.Dialogs;

public sealed class SukiDialogButton(string text, Action? onClick = null)
{
    public string Text { get; } = text;
    public Action? OnClick { get; } = onClick;
}

// One dialog at a time: Show replaces any open one.
public class SukiDialogManager : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public bool IsOpen { get; private set; }
    public string? Title { get; private set; }
    public object? Content { get; private set; }
    public IReadOnlyList<SukiDialogButton> Buttons { get; private set; } = [];

    public void Show(string title, object? content, params SukiDialogButton[] buttons) =>
        Set(true, title, content, buttons.Length > 0 ? [.. buttons] : [new("关闭")]);

    public void Dismiss() => Set(false, null, null, []);

    // Runs the button's action, then closes the dialog unless the action showed another one.
    internal void Press(SukiDialogButton button)
    {
        var shown = Buttons;
        button.OnClick?.Invoke();
        if (shown == Buttons)
            Dismiss();
    }

    private void Set(bool open, string? title, object? content, SukiDialogButton[] buttons)
    {
        (IsOpen, Title, Content, Buttons) = (open, title, content, buttons);
        foreach (var name in new[] { nameof(IsOpen), nameof(Title), nameof(Content), nameof(Buttons) })
            PropertyChanged?.Invoke(this, new(name));
    }
}

// Shown only while its Manager's dialog is open; its template in SukiTheme.axaml is the modal overlay.
public class SukiDialogHost : TemplatedControl
{
    public static readonly StyledProperty<SukiDialogManager?> ManagerProperty = AvaloniaProperty.Register<SukiDialogHost, SukiDialogManager?>(nameof(Manager));
    public SukiDialogManager? Manager { get => GetValue(ManagerProperty); set => SetValue(ManagerProperty, value); }

    static SukiDialogHost() => ManagerProperty.Changed.AddClassHandler<SukiDialogHost>((h, e) =>
    {
        if (e.OldValue is SukiDialogManager old)
            old.PropertyChanged -= h.Sync;
        if (e.NewValue is SukiDialogManager now)
            now.PropertyChanged += h.Sync;
        h.Sync(null, null!);
    });

    public SukiDialogHost()
    {
        IsVisible = false;
        AddHandler(Button.ClickEvent, (_, e) =>
        {
            if (e.Source is Button { Tag: SukiDialogButton b })
                Manager?.Press(b);
        });
    }

    private void Sync(object? sender, PropertyChangedEventArgs e) => IsVisible = Manager?.IsOpen == true;
}
