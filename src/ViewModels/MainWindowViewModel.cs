/*
 * Backs the main window: it holds the side-menu pages and the toast and dialog managers, greets by
 * hour, switches between light and dark theme, and opens the announcement and activity dialogs.
 * InitializeAsync starts the announcement fetch and keeps its task in a field.
 * ShowAnnouncementBoard reuses that task whether it has finished or is still pending, and starts a
 * new fetch only when there is none or the last one faulted or was canceled. A failed fetch on
 * either path is shown as a toast instead of escaping the method.
 */
using Avalonia;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Desktop.Controls;
using SRAFrontend.Models;
using SRAFrontend.Services;
using SRAFrontend.Utils;
using SukiUI.Controls;
using SukiUI.Dialogs;

namespace SRAFrontend.Desktop.ViewModels;

public partial class MainWindowViewModel(
    IEnumerable<PageViewModel> pages,
    BackendService backendService,
    SukiToastManager toastManager,
    SukiDialogManager dialogManager) : ViewModelBase
{
    private const string SunGlyph = "\uE472";
    private const string MoonGlyph = "\uE330";

    /// <summary>
    /// Shared by InitializeAsync and ShowAnnouncementBoard; it stays null until the first fetch
    /// starts.
    /// </summary>
    private Task<List<Announcement>>? _announcements;

    /// <summary>
    /// The starting glyph follows the theme in effect when the view model is built; when
    /// Application.Current is null, the comparison is false and the sun glyph is chosen.
    /// </summary>
    [ObservableProperty]
    private string _lightModeText = Application.Current?.ActualThemeVariant == ThemeVariant.Dark ? MoonGlyph : SunGlyph;

    public List<PageViewModel> Pages { get; } = pages.ToList();

    public SukiToastManager ToastManager { get; } = toastManager;

    public SukiDialogManager DialogManager { get; } = dialogManager;

    /// <summary>
    /// Read from the clock on every get: hours 0–5 give the first message, 6–11 the second, 12–17
    /// the third and 18–23 the last. For example, 17:59 has hour 17 and gives the third.
    /// </summary>
    public string GreetingMessage => DateTime.Now.Hour switch
    {
        < 6 => "夜深了，开拓者，早点休息",
        < 12 => "早上好，开拓者",
        < 18 => "下午好，开拓者",
        _ => "晚上好，开拓者"
    };

    /// <summary>
    /// Fetches the announcements for the board; a failure shows a toast, and the board's button
    /// tries again.
    /// </summary>
    public async Task InitializeAsync()
    {
        _announcements = backendService.GetAnnouncementsAsync();
        try
        {
            // Awaiting rethrows a fetch failure so it can be toasted; the faulted task stays in
            // the field, and the board command replaces it later.
            await _announcements;
        }
        catch (Exception e)
        {
            ToastManager.Queue("获取公告失败", e.Message);
        }
    }

    [RelayCommand]
    private void SwitchLightMode()
    {
        var application = Application.Current!;
        // True means the target is dark: that is the case whenever the current actual variant is
        // anything other than Dark.
        var dark = application.ActualThemeVariant != ThemeVariant.Dark;
        application.RequestedThemeVariant = dark ? ThemeVariant.Dark : ThemeVariant.Light;
        LightModeText = dark ? MoonGlyph : SunGlyph;
    }

    [RelayCommand]
    private static void OpenUrl(string url) => UrlUtil.OpenUrl(url);

    [RelayCommand]
    private async Task ShowAnnouncementBoard()
    {
        try
        {
            // A completed or still-running fetch is reused, so opening the board while a fetch is
            // pending waits on that fetch instead of starting a second one.
            if (_announcements is null || _announcements.IsFaulted || _announcements.IsCanceled)
                _announcements = backendService.GetAnnouncementsAsync();
            DialogManager.Show("公告", new AnnBoardViewModel { Announcements = await _announcements });
        }
        catch (Exception e)
        {
            ToastManager.Queue("获取公告失败", e.Message);
        }
    }

    [RelayCommand]
    private void ShowActivity() =>
        DialogManager.Show("活动", new ActivityPageViewModel(backendService, ToastManager));
}
