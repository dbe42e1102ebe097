using Avalonia.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Models;
using SRAFrontend.Services;

namespace SRAFrontend.Desktop.ViewModels;

/// <summary>
/// The settings page: the window option and the hotkey rows, kept in settings.json.
/// </summary>
public class SettingsPageViewModel(SettingsService settingsService) : PageViewModel("设置", "\uE270")
{
    public DisplaySettings Display => settingsService.Settings.Display;

    public List<HotkeyViewModel> Hotkeys { get; } =
        [new(settingsService.Settings.Hotkeys, "StopTask", "停止任务", "\uE46C", "F9")];

    /// <summary>
    /// Hands a pressed key to the row waiting for one; false when none waits.
    /// </summary>
    public bool OnKeyPressed(Key key)
    {
        var waiting = Hotkeys.FirstOrDefault(row => row.IsWaitingForKey);
        waiting?.TakeKey(key);
        return waiting is not null;
    }
}

public partial class HotkeyViewModel(
    Dictionary<string, string> hotkeys,
    string name,
    string displayText,
    string iconText,
    string defaultKey) : ViewModelBase
{
    [ObservableProperty] private string _currentKey = hotkeys.GetValueOrDefault(name, defaultKey);

    public string IconText => iconText;

    public string DisplayText => displayText;

    public bool IsWaitingForKey { get; private set; }

    /// <summary>
    /// The next key pressed becomes the key; Escape cancels.
    /// </summary>
    [RelayCommand]
    private void ModifyKey()
    {
        IsWaitingForKey = true;
        CurrentKey = "请按下按键…";
    }

    [RelayCommand]
    private void ResetToDefault()
    {
        IsWaitingForKey = false;
        hotkeys[name] = CurrentKey = defaultKey;
    }

    public void TakeKey(Key key)
    {
        IsWaitingForKey = false;
        if (key != Key.Escape)
            hotkeys[name] = key.ToString();
        CurrentKey = hotkeys.GetValueOrDefault(name, defaultKey);
    }
}
