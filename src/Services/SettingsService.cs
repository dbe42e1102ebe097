using SRAFrontend.Models;
using SRAFrontend.Utils;

namespace SRAFrontend.Services;

/// <summary>
/// Holds the settings read from settings.json in the data folder at start; saved at exit.
/// </summary>
public class SettingsService
{
    public SettingsService(string dataFolder)
    {
        DataFolder = dataFolder;
        Settings = JsonFile.Load<Settings>(SettingsPath);
    }

    public static string DefaultDataFolder =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SRAFrontend");

    public string DataFolder { get; }

    public Settings Settings { get; }

    private string SettingsPath => Path.Combine(DataFolder, "settings.json");

    public void Save() => JsonFile.Save(SettingsPath, Settings);
}
