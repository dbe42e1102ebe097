/*
 * Tests the announcement board, the activity calendar and the activity status texts against a fake
 * backend whose activity dates are set relative to today. The two dialog tests open their dialog
 * through a main window view model command. They take the dialog content from the dialog manager
 * and show it in a headless window so that its bindings run. The third test builds item view
 * models directly and passes a fixed point in time.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using SRAFrontend.Desktop.Controls;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Models;
using SukiUI.Dialogs;

namespace SRAFrontend.Tests;

public class BoardTests
{
    /// <summary>
    /// Today is read once, so the JSON answers and the dates set in the tests fall on the same day.
    /// </summary>
    private static readonly DateTime Today = DateTime.Today;

    /// <summary>
    /// The activity dates are chosen so that days can be told apart: 双倍 runs from two days ago to
    /// two days ahead, and 集市 runs from tomorrow to six days ahead. The version ends ten days and
    /// one hour from now, which the calendar test expects to read as 11 days remaining.
    /// </summary>
    private readonly FakeBackend _backend = new FakeBackend()
        .Answer("GET announcements", """[{"title":"欢迎","content":"# 你好"},{"title":"更新","content":"- 一"}]""")
        .Answer("GET activities", $$"""
            {"version":{"number":"3.8","name":"版本","start":"{{Today.AddDays(-5):s}}","end":"{{DateTime.Now.AddDays(10).AddHours(1):s}}"},
             "activities":[{"name":"双倍","start":"{{Today.AddDays(-2):s}}","end":"{{Today.AddDays(2):s}}","description":"奖励翻倍"},
                           {"name":"集市","start":"{{Today.AddDays(1):s}}","end":"{{Today.AddDays(6):s}}","description":""}]}
            """);

    [AvaloniaFact]
    public async Task AnnouncementBoardOpensOnTheFirstAnnouncement()
    {
        var services = TestApp.Services(_backend);
        var main = services.Get<MainWindowViewModel>();
        await main.InitializeAsync();

        await main.ShowAnnouncementBoardCommand.ExecuteAsync(null);
        var board = Assert.IsType<AnnBoardViewModel>(services.Get<SukiDialogManager>().Content);
        // The view goes into a shown window so that the markdown viewer exists in the visual tree
        // and its binding is applied.
        var window = new Window { Content = new AnnBoardView { DataContext = board } };
        window.Show();

        Assert.Equal("欢迎", board.SelectedAnnouncement?.Title);
        // Single fails unless exactly one markdown viewer is present, and that viewer must show
        // the first announcement's body.
        Assert.Equal("# 你好", window.GetVisualDescendants().OfType<ThemedMarkdownScrollViewer>().Single().Markdown);
        // Choosing another announcement switches Content to that announcement's body.
        board.SelectedAnnouncement = board.Announcements[1];
        Assert.Equal("- 一", board.Content);
    }

    [AvaloniaFact]
    public async Task PickingADateListsTheActivitiesOfThatDay()
    {
        var services = TestApp.Services(_backend);
        services.Get<MainWindowViewModel>().ShowActivityCommand.Execute(null);
        var calendar = Assert.IsType<ActivityPageViewModel>(services.Get<SukiDialogManager>().Content);
        new Window { Content = new ActivityPageView { DataContext = calendar } }.Show();
        // Nothing in the test waits on the load itself, so it polls every 10 ms until loading has
        // ended and a version number has arrived. The loop has no time limit.
        while (calendar.IsLoading || calendar.VersionNumber == "")
            await Task.Delay(10);

        Assert.Equal("剩余 11 天", calendar.VersionRemaining);
        // With the starting date, only the activity that spans today is listed.
        Assert.Equal(["双倍"], calendar.SelectedDateActivities.Select(a => a.Name));
        calendar.SelectedDate = Today.AddDays(1);
        Assert.Equal(["双倍", "集市"], calendar.SelectedDateActivities.Select(a => a.Name));
        // Day nine is past both ends (day 2 and day 6), so nothing is listed.
        calendar.SelectedDate = Today.AddDays(9);
        Assert.Empty(calendar.SelectedDateActivities);
    }

    [Fact]
    public void StatusAndCountdownFollowTheActivitysStartAndEnd()
    {
        // A fixed start makes the status and the countdown depend only on the time passed to each
        // constructor.
        var start = new DateTime(2026, 12, 10, 4, 0, 0);
        var activity = new Activity { Name = "双倍", Start = start, End = start.AddDays(3) };

        // At 90 minutes before the start, the countdown is given in hours and minutes. At the
        // start, exactly three days remain. At the end, the activity already counts as ended and
        // the countdown is empty.
        var before = new ActivityItemViewModel(activity, start.AddMinutes(-90));
        Assert.Equal(("未开始", "1小时30分钟后开始"), (before.Status, before.Countdown));
        var atStart = new ActivityItemViewModel(activity, start);
        Assert.Equal(("进行中", "剩余3天0小时"), (atStart.Status, atStart.Countdown));
        var atEnd = new ActivityItemViewModel(activity, start.AddDays(3));
        Assert.Equal(("已结束", ""), (atEnd.Status, atEnd.Countdown));
    }
}
