/*
 * Tests config management and the start button of the control panel, against a fake backend that
 * accepts task runs. Configs are added and removed through panel commands. The task page view
 * model and ConfigService from the same provider show which config is current and what was stored.
 * The run request body is read back from the requests the fake backend recorded.
 */
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using SRAFrontend.Desktop.Controls;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Services;
using SukiUI.Controls;

namespace SRAFrontend.Tests;

public class ControlPanelTests
{
    /// <summary>
    /// The run answer names a task of 夜间, the config that the first test adds.
    /// </summary>
    private readonly FakeBackend _backend =
        new FakeBackend().Answer("POST task/run", """{"ran":["夜间/StartGameTask"],"stopped":false}""");

    [AvaloniaFact]
    public async Task AddedConfigKeepsItsSettingsAndRunsAloneInCurrentModeWhileSaveOnlyOnlySaves()
    {
        var services = TestApp.Services(_backend);
        var panel = services.Get<ControlPanelViewModel>();
        var tasks = services.Page<TaskPageViewModel>();
        var configs = services.Get<ConfigService>();

        panel.OpenAddConfigCommand.Execute(null);
        panel.NewConfigName = "夜间";
        panel.AddConfigCommand.Execute(null);
        tasks.TrailblazePowerConfig.ReplenishTimes = 7;
        // Switching to the default config and back shows that each config keeps its own settings:
        // the default reads 1, and the added config still holds the 7 set after adding it.
        panel.Cache.CurrentConfigIndex = 0;
        Assert.Equal(1, tasks.TrailblazePowerConfig.ReplenishTimes);
        panel.Cache.CurrentConfigIndex = 1;
        Assert.Equal(7, tasks.TrailblazePowerConfig.ReplenishTimes);

        // In the starting mode, the request carries only the current config and no single task,
        // along with the stop hotkey F9.
        await panel.StartButtonCommand.ExecuteAsync(null);
        var run = Assert.Single(_backend.Requests, r => r.Call == "POST task/run").Body!;
        Assert.Equal("夜间", Assert.Single(run["configs"]!.AsArray())!["name"]!.GetValue<string>());
        Assert.Null(run["task"]);
        Assert.Equal("F9", run["hotkeys"]!["StopTask"]!.GetValue<string>());
        Assert.True(panel.CanStart);

        // In Save Only mode, starting sends no second run request, and the edited value 9 is
        // written into the stored 夜间 config.
        panel.SwitchStartModeCommand.Execute("Save Only");
        tasks.TrailblazePowerConfig.ReplenishTimes = 9;
        await panel.StartButtonCommand.ExecuteAsync(null);
        Assert.Single(_backend.Requests, r => r.Call == "POST task/run");
        Assert.Equal(9, configs.LoadConfig("夜间").TrailblazePowerConfig.ReplenishTimes);
    }

    [AvaloniaFact]
    public void EmptyOrTakenNamesAddNothingAndSayWhy()
    {
        var services = TestApp.Services(_backend);
        var panel = services.Get<ControlPanelViewModel>();
        var toasts = services.Get<SukiToastManager>().Toasts;

        // A blank name and the name of the existing default config are both refused.
        foreach (var name in new[] { "  ", "默认" })
        {
            panel.NewConfigName = name;
            panel.AddConfigCommand.Execute(null);
        }
        // RunJobs flushes work queued on the UI thread before the toasts are counted.
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(["默认"], panel.Cache.ConfigNames);
        // One toast appears for each refused name.
        Assert.Equal(2, toasts.Count);
    }

    [AvaloniaFact]
    public void RemovingGoesToTheNextConfigButTheLastOneStays()
    {
        var services = TestApp.Services(_backend);
        var panel = services.Get<ControlPanelViewModel>();
        var configs = services.Get<ConfigService>();
        panel.NewConfigName = "夜间";
        panel.AddConfigCommand.Execute(null);
        panel.Cache.CurrentConfigIndex = 0;

        // Removing the first config makes 夜间 current. The second removal leaves it in place
        // because it is the only config left.
        panel.RemoveConfigCommand.Execute(null);
        Assert.Equal("夜间", configs.CurrentConfig.Name);
        panel.RemoveConfigCommand.Execute(null);

        Assert.Equal(["夜间"], panel.Cache.ConfigNames);
        Assert.Equal("夜间", configs.CurrentConfig.Name);
    }
}
