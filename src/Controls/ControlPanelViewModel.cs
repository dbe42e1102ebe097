using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Desktop.ViewModels;
using SRAFrontend.Localization;
using SRAFrontend.Models;
using SRAFrontend.Services;
using SukiUI.Controls;

namespace SRAFrontend.Desktop.Controls;

/// <summary>
/// The task page's control panel: the config profiles, and starting and stopping runs.
/// </summary>
public partial class ControlPanelViewModel(
    ConfigService configService,
    BackendService backendService,
    SettingsService settingsService,
    SukiToastManager toastManager) : ViewModelBase
{
    /// <summary>
    /// Set by SwitchStartMode to "Current", "All" or "Save Only"; any other value acts as Current.
    /// </summary>
    private string _startMode = "Current";

    [ObservableProperty] private string _newConfigName = string.Empty;
    [ObservableProperty] private bool _isAddConfigOpen;
    [ObservableProperty] private bool _canStart = true;

    public Cache Cache => configService.Cache;

    public string StartModeText => _startMode switch
    {
        "All" => $"开始 · {Resources.AllText}",
        "Save Only" => Resources.SaveOnlyText,
        _ => $"开始 · {Resources.CurrentText}"
    };

    [RelayCommand]
    private void OpenAddConfig()
    {
        NewConfigName = string.Empty;
        IsAddConfigOpen = true;
    }

    [RelayCommand]
    private void AddConfig()
    {
        var name = NewConfigName.Trim();
        // The name becomes the file name configs/<name>.json, so empty names and invalid file-name
        // characters are refused.
        if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            toastManager.Queue("无法新建配置", "配置名称不能为空，也不能含有文件名不允许的字符");
            return;
        }
        // Two profiles with one name would share one file.
        if (Cache.ConfigNames.Contains(name))
        {
            toastManager.Queue("无法新建配置", $"已有名为“{name}”的配置");
            return;
        }
        configService.AddConfig(name);
        IsAddConfigOpen = false;
    }

    [RelayCommand]
    private void RemoveConfig()
    {
        // ConfigService always needs one profile to select.
        if (Cache.ConfigNames.Count <= 1)
        {
            toastManager.Queue("无法删除配置", "至少要保留一个配置");
            return;
        }
        configService.RemoveCurrentConfig();
    }

    [RelayCommand]
    private void SwitchStartMode(string mode)
    {
        _startMode = mode;
        OnPropertyChanged(nameof(StartModeText));
    }

    [RelayCommand]
    private async Task StartButton()
    {
        var current = configService.CurrentConfig;
        // Saved first, so the file holds what the backend is sent.
        configService.SaveConfig(current);
        if (_startMode == "Save Only")
        {
            toastManager.Queue("已保存", $"配置“{current.Name}”已保存");
            return;
        }
        var configs = _startMode == "All"
            ? Cache.ConfigNames.Select(name => name == current.Name ? current : configService.LoadConfig(name)).ToList()
            : [current];
        await RunAsync(configs, null);
    }

    [RelayCommand]
    private async Task StopButton()
    {
        try
        {
            await backendService.StopTaskAsync();
        }
        catch (Exception e)
        {
            toastManager.Queue("停止失败", e.Message);
        }
    }

    /// <summary>
    /// Sends the configs to the backend, all their enabled tasks or only the named one, and tells
    /// in a toast what ran once the run ends.
    /// </summary>
    public async Task RunAsync(List<Config> configs, string? task)
    {
        // Kept off for the whole run, since the backend answers only when the run ends.
        CanStart = false;
        try
        {
            var result = await backendService.RunTaskAsync(configs, task, settingsService.Settings.Hotkeys);
            var ran = result.Ran.Count > 0 ? string.Join("、", result.Ran) : "没有运行任何任务";
            toastManager.Queue(result.Stopped ? "任务已停止" : "任务完成", ran);
        }
        catch (Exception e)
        {
            toastManager.Queue("运行失败", e.Message);
        }
        finally
        {
            CanStart = true;
        }
    }
}
