using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SRAFrontend.Models;

/// <summary>
/// What the program keeps between starts besides settings: the config list and the strategies.
/// </summary>
public partial class Cache : ObservableObject
{
    public ObservableCollection<string> ConfigNames { get; set; } = [];

    [ObservableProperty] private int _currentConfigIndex;

    public ObservableCollection<Strategy> Strategies { get; set; } = [];
}

public class Strategy
{
    public string Title { get; set; } = string.Empty;
}
