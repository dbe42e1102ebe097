/*
 * Edits the trailblaze task list in a dialog. Add and Remove change both the config's TaskList and
 * the bound Entries copy, then call the changed callback so the owner can refresh its summary.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SRAFrontend.Models;

namespace SRAFrontend.Desktop.ViewModels;

/// <summary>
/// The task-list dialog: adds and removes the trailblaze task list's entries (level and count).
/// </summary>
public partial class TaskListControlViewModel(
    TrailblazePowerConfig config,
    IEnumerable<string> levels,
    Action changed) : ViewModelBase
{
    [ObservableProperty] private int _selectedLevelIndex = -1;
    [ObservableProperty] private decimal? _count = 1;

    public List<string> Levels { get; } = levels.ToList();

    public ObservableCollection<TaskListEntry> Entries { get; } = new(config.TaskList);

    [RelayCommand]
    private void Add()
    {
        if (SelectedLevelIndex < 0)
            return;
        // A null count is treated as 1, and the decimal is truncated toward zero, so 2.9 becomes
        // 2.
        var entry = new TaskListEntry { Name = Levels[SelectedLevelIndex], Count = (int)(Count ?? 1) };
        config.TaskList.Add(entry);
        Entries.Add(entry);
        changed();
    }

    [RelayCommand]
    private void Remove(TaskListEntry entry)
    {
        config.TaskList.Remove(entry);
        Entries.Remove(entry);
        changed();
    }
}
