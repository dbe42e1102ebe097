/*
 * Exposes the current config's task sections to the task views. Every section property reads
 * through to ConfigService's current config, so they are all re-raised when that config is
 * switched. Level dropdowns bind to indexes that look up the config's stored names in lists
 * fetched from the backend, so those indexes are re-raised both after a config switch and after a
 * list fetch. Commands save the config and run one task through the control panel, edit the task
 * list in a dialog, refresh and cache the strategy list, and pick the game program through the
 * window's storage provider.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Desktop.Controls;
using SRAFrontend.Models;
using SRAFrontend.Services;
using SukiUI.Controls;
using SukiUI.Dialogs;

namespace SRAFrontend.Desktop.ViewModels;

/// <summary>
/// The task page: the current config's task settings, shown in the task tabs.
/// </summary>
public partial class TaskPageViewModel : PageViewModel
{
    private const int RerollMode = 2;

    private readonly ConfigService _configService;
    private readonly BackendService _backendService;
    private readonly SukiToastManager _toastManager;
    private readonly SukiDialogManager _dialogManager;

    /// <summary>
    /// Empty until GetTpConfigAsync succeeds, so every level index reads -1 until then.
    /// </summary>
    [ObservableProperty] private List<string> _gardenOfPlentyLevels1 = [];
    [ObservableProperty] private List<string> _gardenOfPlentyLevels2 = [];
    [ObservableProperty] private List<string> _realmOfTheStrangeLevels = [];
    [ObservableProperty] private List<string> _planarFissureLevels = [];

    public TaskPageViewModel(ControlPanelViewModel controlPanelViewModel, ConfigService configService,
        BackendService backendService, SukiToastManager toastManager, SukiDialogManager dialogManager)
        : base("任务", "\uEADC")
    {
        ControlPanelViewModel = controlPanelViewModel;
        _configService = configService;
        _backendService = backendService;
        _toastManager = toastManager;
        _dialogManager = dialogManager;
        // The properties are re-raised by name because their getters hold no values of their own;
        // they read straight from whichever config is now current.
        configService.CurrentConfigChanged += (_, _) =>
        {
            Refresh(nameof(StartGameConfig), nameof(GamePath), nameof(TrailblazePowerConfig), nameof(TaskListText),
                nameof(ReceiveRewardsConfig), nameof(CosmicStrifeConfig), nameof(CurrencyWarsModeIndex),
                nameof(IsCwNormalMode), nameof(CurrencyWarsStrategyIndex), nameof(MissionAccomplishedConfig));
            RefreshLevelIndexes();
        };
    }

    public ControlPanelViewModel ControlPanelViewModel { get; }

    /// <summary>
    /// The window the page is shown in; its storage provider opens the file picker.
    /// </summary>
    public TopLevel? TopLevelObject { get; set; }

    public Cache Cache => _configService.Cache;

    private Config Config => _configService.CurrentConfig;

    public StartGameConfig StartGameConfig => Config.StartGameConfig;
    public TrailblazePowerConfig TrailblazePowerConfig => Config.TrailblazePowerConfig;
    public ReceiveRewardsConfig ReceiveRewardsConfig => Config.ReceiveRewardsConfig;
    public CosmicStrifeConfig CosmicStrifeConfig => Config.CosmicStrifeConfig;
    public MissionAccomplishedConfig MissionAccomplishedConfig => Config.MissionAccomplishedConfig;

    public string GamePath
    {
        get => StartGameConfig.GamePath;
        // With the config as the model, SetProperty writes and raises GamePath changed only when
        // the new path differs from the stored one.
        set => SetProperty(StartGameConfig.GamePath, value, StartGameConfig, (config, path) => config.GamePath = path);
    }

    // Each level is kept in the config by name; -1 (no selection, as while a list is replaced)
    // leaves the config alone.
    public int SelectedGardenOfPlentyLevels1Index
    {
        // IndexOf gives -1 when the config's level name is not in the fetched list, so the
        // dropdown then shows no selection.
        get => GardenOfPlentyLevels1.IndexOf(TrailblazePowerConfig.GardenOfPlentyLevel1);
        set { if (value >= 0) TrailblazePowerConfig.GardenOfPlentyLevel1 = GardenOfPlentyLevels1[value]; }
    }

    public int SelectedGardenOfPlentyLevels2Index
    {
        get => GardenOfPlentyLevels2.IndexOf(TrailblazePowerConfig.GardenOfPlentyLevel2);
        set { if (value >= 0) TrailblazePowerConfig.GardenOfPlentyLevel2 = GardenOfPlentyLevels2[value]; }
    }

    public int SelectedRealmOfTheStrangeLevelsIndex
    {
        get => RealmOfTheStrangeLevels.IndexOf(TrailblazePowerConfig.RealmOfTheStrangeLevel);
        set { if (value >= 0) TrailblazePowerConfig.RealmOfTheStrangeLevel = RealmOfTheStrangeLevels[value]; }
    }

    public int SelectedPlanarFissureLevelsIndex
    {
        get => PlanarFissureLevels.IndexOf(TrailblazePowerConfig.PlanarFissureLevel);
        set { if (value >= 0) TrailblazePowerConfig.PlanarFissureLevel = PlanarFissureLevels[value]; }
    }

    /// <summary>
    /// For example, entries A with count 3 and B with count 1 give "A ×3，B ×1"; an empty list gives
    /// the placeholder text.
    /// </summary>
    public string TaskListText => TrailblazePowerConfig.TaskList.Count == 0
        ? "未配置任务"
        : string.Join("，", TrailblazePowerConfig.TaskList.Select(entry => $"{entry.Name} ×{entry.Count}"));

    public int CurrencyWarsModeIndex
    {
        get => CosmicStrifeConfig.CurrencyWarsMode;
        set
        {
            CosmicStrifeConfig.CurrencyWarsMode = value;
            // IsCwNormalMode is derived from the mode, so it is raised together with the index.
            Refresh(nameof(CurrencyWarsModeIndex), nameof(IsCwNormalMode));
        }
    }

    /// <summary>
    /// False in the opening-reroll mode, which shows the reroll fields.
    /// </summary>
    public bool IsCwNormalMode => CurrencyWarsModeIndex != RerollMode;

    public int CurrencyWarsStrategyIndex
    {
        // FindIndex gives -1 when no cached strategy has the configured title, which includes the
        // case of an empty cache.
        get => Cache.Strategies.ToList().FindIndex(strategy => strategy.Title == CosmicStrifeConfig.CurrencyWarsStrategy);
        // Only the title is stored, so after a strategy refresh the selection survives if a
        // strategy with the same title is still present.
        set { if (value >= 0) CosmicStrifeConfig.CurrencyWarsStrategy = Cache.Strategies[value].Title; }
    }

    /// <summary>
    /// Fetches the activity level lists, then shows the config's levels in them.
    /// </summary>
    public async Task GetTpConfigAsync()
    {
        try
        {
            var tpConfig = await _backendService.GetTpConfigAsync();
            // Each list is replaced as a whole, and the indexes are re-raised after all four are
            // set, because each getter looks the config's name up in the new list.
            GardenOfPlentyLevels1 = tpConfig.GardenOfPlentyLevels1;
            GardenOfPlentyLevels2 = tpConfig.GardenOfPlentyLevels2;
            RealmOfTheStrangeLevels = tpConfig.RealmOfTheStrangeLevels;
            PlanarFissureLevels = tpConfig.PlanarFissureLevels;
            RefreshLevelIndexes();
        }
        catch (Exception e)
        {
            _toastManager.Queue("获取关卡列表失败", e.Message);
        }
    }

    [RelayCommand]
    private async Task SingleTask(string taskName)
    {
        // The current config is saved before the run, and it is the only config passed, together
        // with the single task name.
        _configService.SaveConfig(Config);
        await ControlPanelViewModel.RunAsync([Config], taskName);
    }

    [RelayCommand]
    private void ShowTaskListControl()
    {
        // The levels of all four lists are joined in order with duplicates kept; before a
        // successful fetch they are empty and the dialog offers nothing to choose.
        var levels = GardenOfPlentyLevels1.Concat(GardenOfPlentyLevels2).Concat(RealmOfTheStrangeLevels)
            .Concat(PlanarFissureLevels);
        // The callback re-raises TaskListText so the summary updates after each add or remove made
        // in the dialog.
        _dialogManager.Show("任务清单", new TaskListControlViewModel(TrailblazePowerConfig, levels,
            () => OnPropertyChanged(nameof(TaskListText))));
    }

    [RelayCommand]
    private async Task RefreshStrategies()
    {
        try
        {
            var strategies = await _backendService.GetStrategiesAsync();
            // The cached list is cleared and refilled in place, then saved. The index is re-raised
            // afterward because the configured title may now sit at a different position or be
            // missing.
            Cache.Strategies.Clear();
            foreach (var strategy in strategies)
                Cache.Strategies.Add(strategy);
            _configService.SaveCache();
            OnPropertyChanged(nameof(CurrencyWarsStrategyIndex));
        }
        catch (Exception e)
        {
            _toastManager.Queue("获取攻略失败", e.Message);
        }
    }

    [RelayCommand]
    private async Task BrowseGamePath()
    {
        // TopLevelObject must be set by the view before this command runs.
        var files = await TopLevelObject!.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = "选择游戏程序",
            AllowMultiple = false
        });
        // A canceled picker returns no files, and a file without a local path leaves GamePath
        // unchanged.
        if (files.Count > 0 && files[0].TryGetLocalPath() is { } path)
            GamePath = path;
    }

    private void RefreshLevelIndexes() => Refresh(nameof(SelectedGardenOfPlentyLevels1Index),
        nameof(SelectedGardenOfPlentyLevels2Index), nameof(SelectedRealmOfTheStrangeLevelsIndex),
        nameof(SelectedPlanarFissureLevelsIndex));

    private void Refresh(params string[] propertyNames)
    {
        foreach (var name in propertyNames)
            OnPropertyChanged(name);
    }
}
