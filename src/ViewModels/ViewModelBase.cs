using CommunityToolkit.Mvvm.ComponentModel;

namespace SRAFrontend.Desktop.ViewModels;

public abstract class ViewModelBase : ObservableObject;

/// <summary>
/// A page of the side menu: its entry shows the icon glyph and the name, and the ViewLocator
/// shows its view beside the menu.
/// </summary>
public abstract class PageViewModel(string displayName, string iconText) : ViewModelBase
{
    public string DisplayName { get; } = displayName;

    public string IconText { get; } = iconText;
}
