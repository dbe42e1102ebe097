using System.Collections.ObjectModel;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Models;
using SRAFrontend.Services;
using SukiUI.Controls;

namespace SRAFrontend.Desktop.Controls;

/// <summary>
/// The activity calendar: the version's card, and the activities running on the picked date.
/// </summary>
public partial class ActivityPageViewModel(BackendService backendService, SukiToastManager toastManager)
    : ViewModelBase
{
    private List<Activity> _activities = [];

    [ObservableProperty] private bool _isLoading;
    [ObservableProperty] private string _versionNumber = string.Empty;
    [ObservableProperty] private string _versionName = string.Empty;
    [ObservableProperty] private string _versionTimeRange = string.Empty;
    [ObservableProperty] private string _versionRemaining = string.Empty;
    [ObservableProperty] private DateTime _displayDate = DateTime.Today;
    [ObservableProperty] private DateTime? _selectedDate = DateTime.Today;

    public ObservableCollection<ActivityItemViewModel> SelectedDateActivities { get; } = [];

    [RelayCommand]
    private async Task Load()
    {
        IsLoading = true;
        try
        {
            var info = await backendService.GetActivitiesAsync();
            VersionNumber = info.Version.Number;
            VersionName = info.Version.Name;
            VersionTimeRange = $"{info.Version.Start:yyyy/MM/dd} - {info.Version.End:yyyy/MM/dd}";
            // Rounded up and held at zero or more: 2.1 days left shows 3, and a version already
            // over shows 0.
            VersionRemaining = $"剩余 {Math.Max(0, Math.Ceiling((info.Version.End - DateTime.Now).TotalDays))} 天";
            _activities = info.Activities;
            // Applies the date filter to the newly loaded list, since the selected date itself did
            // not change.
            OnSelectedDateChanged(SelectedDate);
        }
        catch (Exception e)
        {
            toastManager.Queue("获取活动失败", e.Message);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Rebuilds the day's list from _activities. A null date leaves the list empty.
    /// </summary>
    partial void OnSelectedDateChanged(DateTime? value)
    {
        SelectedDateActivities.Clear();
        if (value is not { } date)
            return;
        // An activity runs on a day when its span overlaps that day.
        var now = DateTime.Now;
        // Both bounds are strict: an activity ending at 00:00 of the day, or starting at 00:00 of
        // the next day, is left out.
        foreach (var activity in _activities.Where(a => a.Start < date.Date.AddDays(1) && a.End > date.Date))
            SelectedDateActivities.Add(new ActivityItemViewModel(activity, now));
    }
}

/// <summary>
/// Status, countdown and colour are fixed at the now it was built with; they do not tick.
/// </summary>
public class ActivityItemViewModel(Activity activity, DateTime now)
{
    private const int PreviewLength = 60;

    public string Name => activity.Name;

    public string TimeRange => $"{activity.Start:MM/dd HH:mm} - {activity.End:MM/dd HH:mm}";

    public bool HasDescription => !string.IsNullOrWhiteSpace(activity.Description);

    /// <summary>
    /// A 61-character text shows its first 60 characters and "…"; 60 or fewer show in full.
    /// </summary>
    public string DescriptionPreview => activity.Description.Length > PreviewLength
        ? activity.Description[..PreviewLength] + "…"
        : activity.Description;

    /// <summary>
    /// Running from Start inclusive up to End exclusive; at exactly End it counts as ended.
    /// </summary>
    public string Status => now < activity.Start ? "未开始" : now < activity.End ? "进行中" : "已结束";

    public string Countdown => now < activity.Start ? $"{Span(activity.Start - now)}后开始"
        : now < activity.End ? $"剩余{Span(activity.End - now)}"
        : string.Empty;

    public IBrush StatusBrush => new SolidColorBrush(
        now < activity.Start ? Colors.SteelBlue : now < activity.End ? Colors.SeaGreen : Colors.Gray, 0.25);

    /// <summary>
    /// A day or more shows days and hours, less shows hours and minutes. The rest is dropped: 1 day
    /// 3 h 20 min gives "1天3小时".
    /// </summary>
    private static string Span(TimeSpan span) => span.TotalDays >= 1
        ? $"{span.Days}天{span.Hours}小时"
        : $"{span.Hours}小时{span.Minutes}分钟";
}

public class DateToStringConverter : IValueConverter
{
    public static readonly DateToStringConverter Instance = new();

    /// <summary>
    /// DayOfWeek runs 0 (Sunday) to 6, indexing one character per weekday, Sunday first.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is DateTime date ? $"{date:yyyy年M月d日} 星期{"日一二三四五六"[(int)date.DayOfWeek]}" : string.Empty;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

/// <summary>
/// True for a count of zero: shows the "nothing that day" line.
/// </summary>
public class ZeroToBooleanConverter : IValueConverter
{
    public static readonly ZeroToBooleanConverter Instance = new();

    /// <summary>
    /// Only a boxed int 0 matches; null, or a zero of another numeric type, gives false.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is 0;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
