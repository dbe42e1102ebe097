using System.Collections.ObjectModel;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Localization;
using SRAFrontend.Models;
using SRAFrontend.Services;
using SukiUI.Controls;
using SukiUI.Dialogs;

namespace SRAFrontend.Desktop.ViewModels;

/// <summary>
/// The extension page: the backend's extensions as cards.
/// </summary>
public partial class ExtensionPageViewModel : PageViewModel
{
    /// <summary>
    /// Null only with the designer constructor; the commands assume the other one was used.
    /// </summary>
    private readonly BackendService? _backendService;
    private readonly SukiToastManager? _toastManager;
    private readonly SukiDialogManager? _dialogManager;
    private bool _loaded;

    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsEmpty))]
    private bool _isLoading;

    /// <summary>
    /// For the designer's preview only: it lists nothing.
    /// </summary>
    public ExtensionPageViewModel() : base(Resources.ExtensionText, "\uE596")
    {
    }

    public ExtensionPageViewModel(BackendService backendService, SukiToastManager toastManager,
        SukiDialogManager dialogManager) : this()
    {
        _backendService = backendService;
        _toastManager = toastManager;
        _dialogManager = dialogManager;
    }

    public ObservableCollection<ExtensionCardViewModel> Extensions { get; } = [];

    public int ExtensionCount => Extensions.Count;

    /// <summary>
    /// Never reported empty while loading, so the "nothing here" state does not flash during a
    /// refresh.
    /// </summary>
    public bool IsEmpty => !IsLoading && Extensions.Count == 0;

    /// <summary>
    /// Loads the list the first time the page is shown.
    /// </summary>
    [RelayCommand]
    private async Task LoadExtensions()
    {
        if (_loaded)
            return;
        // Set before the await, so showing the page again during the first load starts no second
        // load.
        _loaded = true;
        await RefreshExtensions();
    }

    [RelayCommand]
    private async Task RefreshExtensions()
    {
        IsLoading = true;
        // Cleared before the fetch; a failed fetch leaves the list empty.
        Extensions.Clear();
        try
        {
            foreach (var extension in await _backendService!.GetExtensionsAsync())
                Extensions.Add(new ExtensionCardViewModel(extension, _backendService, _toastManager!, _dialogManager!));
        }
        catch (Exception e)
        {
            _toastManager!.Queue("读取扩展失败", e.Message);
        }
        finally
        {
            IsLoading = false;
            // ExtensionCount is not observable on its own, so it is raised once the list is final.
            OnPropertyChanged(nameof(ExtensionCount));
        }
    }
}

public partial class ExtensionCardViewModel(
    Extension extension,
    BackendService backendService,
    SukiToastManager toastManager,
    SukiDialogManager dialogManager) : ViewModelBase
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StatusText), nameof(StatusBrush), nameof(StatusBackground))]
    private bool _isRunning = extension.IsRunning;

    public string Id => extension.Id;
    public string Name => extension.Name;
    public string Description => extension.Description;
    public string ClassSummary => string.Join(" · ", extension.Classes);
    public bool HasConfig => extension.HasConfig;

    public string StatusText => IsRunning ? "运行中" : "已停止";

    public IBrush StatusBrush => IsRunning ? Brushes.SeaGreen : Brushes.Gray;

    /// <summary>
    /// A faint tint of the status colour, at 0.15 opacity.
    /// </summary>
    public IBrush StatusBackground => new SolidColorBrush(IsRunning ? Colors.SeaGreen : Colors.Gray, 0.15);

    [RelayCommand]
    private Task Run() => SetRunningAsync(true);

    [RelayCommand]
    private Task Stop() => SetRunningAsync(false);

    [RelayCommand]
    private async Task Configure()
    {
        var dialog = new ExtensionConfigDialogViewModel(Id, backendService, toastManager);
        // Shown before loading, so the dialog opens at once in its loading state. Save is not
        // awaited; SaveAsync reports its own errors in a toast.
        dialogManager.Show($"{Name} 配置", dialog,
            new SukiDialogButton("保存", () => _ = dialog.SaveAsync()), new SukiDialogButton("取消"));
        await dialog.LoadAsync();
    }

    private async Task SetRunningAsync(bool run)
    {
        try
        {
            await (run ? backendService.RunExtensionAsync(Id) : backendService.StopExtensionAsync(Id));
            // Changes only after the backend succeeds; a failure leaves the card as it was.
            IsRunning = run;
        }
        catch (Exception e)
        {
            toastManager.Queue(run ? $"无法运行 {Name}" : $"无法停止 {Name}", e.Message);
        }
    }
}
