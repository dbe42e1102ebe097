using System.ComponentModel;
using SRAFrontend.Models;
using SRAFrontend.Utils;

namespace SRAFrontend.Services;

/// <summary>
/// Keeps cache.json and the config profiles (configs/&lt;name&gt;.json) of the data folder, and the
/// config chosen by Cache.CurrentConfigIndex.
/// </summary>
public class ConfigService
{
    private readonly string _dataFolder;

    public ConfigService(SettingsService settingsService)
    {
        _dataFolder = settingsService.DataFolder;
        Cache = JsonFile.Load<Cache>(CachePath);
        // There is never an empty list: a missing or empty cache gets one profile.
        if (Cache.ConfigNames.Count == 0)
            Cache.ConfigNames.Add("默认");
        // A stored index out of range is pulled in: 5 with two names becomes 1.
        Cache.CurrentConfigIndex = Math.Clamp(Cache.CurrentConfigIndex, 0, Cache.ConfigNames.Count - 1);
        CurrentConfig = LoadConfig(Cache.ConfigNames[Cache.CurrentConfigIndex]);
        // Subscribed after CurrentConfig is set, so the handler always finds a loaded config.
        Cache.PropertyChanged += OnCachePropertyChanged;
    }

    public event EventHandler? CurrentConfigChanged;

    public Cache Cache { get; }

    public Config CurrentConfig { get; private set; }

    private string CachePath => Path.Combine(_dataFolder, "cache.json");

    private string ConfigPath(string name) => Path.Combine(_dataFolder, "configs", name + ".json");

    public Config LoadConfig(string name)
    {
        var config = JsonFile.Load<Config>(ConfigPath(name));
        // The name follows the file name, whatever the file holds.
        config.Name = name;
        return config;
    }

    public void SaveConfig(Config config) => JsonFile.Save(ConfigPath(config.Name), config);

    public void SaveCache() => JsonFile.Save(CachePath, Cache);

    public void SaveAll()
    {
        SaveConfig(CurrentConfig);
        SaveCache();
    }

    public void AddConfig(string name)
    {
        Cache.ConfigNames.Add(name);
        // The new profile becomes current, then both it and the cache are written.
        Cache.CurrentConfigIndex = Cache.ConfigNames.Count - 1;
        SaveAll();
    }

    public void RemoveCurrentConfig()
    {
        var index = Cache.ConfigNames.IndexOf(CurrentConfig.Name);
        // Removed from the list before switching, so SwitchToCurrentIndex does not save the
        // deleted profile back.
        Cache.ConfigNames.RemoveAt(index);
        File.Delete(ConfigPath(CurrentConfig.Name));
        // Removing the last profile selects the new last one.
        Cache.CurrentConfigIndex = Math.Min(index, Cache.ConfigNames.Count - 1);
        // Called directly because the index can keep its value (removing index 1 of 3 leaves 1),
        // which raises no change.
        SwitchToCurrentIndex();
        SaveCache();
    }

    private void OnCachePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Cache.CurrentConfigIndex))
            SwitchToCurrentIndex();
    }

    private void SwitchToCurrentIndex()
    {
        // A combo box whose selected item is removed reports -1 for a moment; that chooses nothing.
        var index = Cache.CurrentConfigIndex;
        if (index < 0 || index >= Cache.ConfigNames.Count || Cache.ConfigNames[index] == CurrentConfig.Name)
            return;
        // The outgoing profile is saved only while it is still listed.
        if (Cache.ConfigNames.Contains(CurrentConfig.Name))
            SaveConfig(CurrentConfig);
        CurrentConfig = LoadConfig(Cache.ConfigNames[index]);
        CurrentConfigChanged?.Invoke(this, EventArgs.Empty);
    }
}
