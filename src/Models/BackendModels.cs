using System.Text.Json;

namespace SRAFrontend.Models;

/// <summary>
/// Filled from the backend's JSON; a field missing there keeps the default set here.
/// </summary>
public class Announcement
{
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
}

public class ActivityInfo
{
    public GameVersion Version { get; set; } = new();
    public List<Activity> Activities { get; set; } = [];
}

public class GameVersion
{
    public string Number { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
}

public class Activity
{
    public string Name { get; set; } = string.Empty;
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public string Description { get; set; } = string.Empty;
}

public class TpConfig
{
    public List<string> GardenOfPlentyLevels1 { get; set; } = [];
    public List<string> GardenOfPlentyLevels2 { get; set; } = [];
    public List<string> RealmOfTheStrangeLevels { get; set; } = [];
    public List<string> PlanarFissureLevels { get; set; } = [];
}

public class TaskRunResult
{
    public List<string> Ran { get; set; } = [];
    public bool Stopped { get; set; }
}

public class Extension
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public List<string> Classes { get; set; } = [];
    public bool IsRunning { get; set; }
    public bool HasConfig { get; set; }
}

public class ExtensionConfigField
{
    public string Key { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>
    /// Picks the editor: "integer", "boolean", and any other value a text field.
    /// </summary>
    public string Type { get; set; } = "string";
    /// <summary>
    /// Kept as raw JSON; each editor reads only the value kind it expects.
    /// </summary>
    public JsonElement Value { get; set; }
    /// <summary>
    /// A null bound means no bound.
    /// </summary>
    public int? Minimum { get; set; }
    public int? Maximum { get; set; }
}
