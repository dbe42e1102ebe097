/*
 * Tests the task page view model: running a single task, matching a stored level name to an index,
 * showing fields by mode, and the task list dialog. The fake backend accepts a run and serves
 * level lists at "GET tp-config". GetTpConfigAsync is awaited wherever a test needs those lists.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Desktop.Views;
using SukiUI.Dialogs;

namespace SRAFrontend.Tests;

public class TaskPageTests
{
    /// <summary>
    /// The first garden list has three levels, which lets the index test use positions 1 and 2.
    /// "工坊" is the level the task list test picks.
    /// </summary>
    private readonly FakeBackend _backend = new FakeBackend()
        .Answer("POST task/run", """{"ran":["默认/StartGameTask"],"stopped":false}""")
        .Answer("GET tp-config", """
            {"gardenOfPlentyLevels1":["晨光","落叶","流水"],"gardenOfPlentyLevels2":["工坊"],
             "realmOfTheStrangeLevels":["回廊"],"planarFissureLevels":["裂隙"]}
            """);

    [AvaloniaFact]
    public async Task SingleRunButtonSendsItsTaskWithTheCurrentConfig()
    {
        var services = TestApp.Services(_backend);
        var page = services.Page<TaskPageViewModel>();
        var window = new Window { Content = new TaskPageView { DataContext = page } };
        window.Show();

        // The button is found by its CommandParameter, and its command is awaited as an async
        // command so the request is recorded before the checks run.
        var button = window.GetVisualDescendants().OfType<Button>()
            .Single(b => b.CommandParameter as string == "StartGameTask");
        await ((IAsyncRelayCommand)button.Command!).ExecuteAsync(button.CommandParameter);

        var run = Assert.Single(_backend.Requests, r => r.Call == "POST task/run").Body!;
        // The single-run request names the task and carries the current config, here 默认.
        Assert.Equal("StartGameTask", run["task"]!.GetValue<string>());
        Assert.Equal("默认", run["configs"]![0]!["name"]!.GetValue<string>());
    }

    [AvaloniaFact]
    public async Task LevelKeptByNameIsSelectedOnceTheListsArrive()
    {
        var page = TestApp.Services(_backend).Page<TaskPageViewModel>();
        // Before the lists arrive, the stored name has no position, so the index stays -1.
        page.TrailblazePowerConfig.GardenOfPlentyLevel1 = "落叶";
        Assert.Equal(-1, page.SelectedGardenOfPlentyLevels1Index);

        // Once the lists are loaded, 落叶 is matched at index 1.
        await page.GetTpConfigAsync();
        Assert.Equal(1, page.SelectedGardenOfPlentyLevels1Index);

        // The link also works from index to name: after passing through -1, choosing index 2
        // stores 流水 in the config.
        page.SelectedGardenOfPlentyLevels1Index = -1;
        page.SelectedGardenOfPlentyLevels1Index = 2;
        Assert.Equal("流水", page.TrailblazePowerConfig.GardenOfPlentyLevel1);
    }

    [AvaloniaFact]
    public void OnlyTheRerollModeShowsTheRerollFields()
    {
        var page = TestApp.Services(_backend).Page<TaskPageViewModel>();
        var changed = new List<string?>();
        page.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // Mode index 2 turns IsCwNormalMode off and raises a change for it so that bindings
        // refresh. Index 1 turns it back on.
        page.CurrencyWarsModeIndex = 2;
        Assert.False(page.IsCwNormalMode);
        Assert.Contains(nameof(page.IsCwNormalMode), changed);
        page.CurrencyWarsModeIndex = 1;
        Assert.True(page.IsCwNormalMode);
    }

    [AvaloniaFact]
    public async Task TaskListDialogAddsAndRemovesEntries()
    {
        var services = TestApp.Services(_backend);
        var page = services.Page<TaskPageViewModel>();
        // The levels are loaded first so that the dialog's Levels list contains 工坊.
        await page.GetTpConfigAsync();

        page.ShowTaskListControlCommand.Execute(null);
        var dialog = Assert.IsType<TaskListControlViewModel>(services.Get<SukiDialogManager>().Content);
        dialog.SelectedLevelIndex = dialog.Levels.IndexOf("工坊");
        dialog.Count = 3;
        dialog.AddCommand.Execute(null);
        // The page summary shows the level with its count. Once the only entry is removed, it
        // shows the text for an empty list.
        Assert.Equal("工坊 ×3", page.TaskListText);

        dialog.RemoveCommand.Execute(dialog.Entries[0]);
        Assert.Equal("未配置任务", page.TaskListText);
    }
}
