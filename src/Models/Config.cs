namespace SRAFrontend.Models;

/// <summary>
/// One config profile, kept as configs/&lt;Name&gt;.json and sent to the backend for a run.
/// </summary>
public class Config
{
    /// <summary>
    /// Not taken from the file: LoadConfig sets it from the file name.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public StartGameConfig StartGameConfig { get; set; } = new();
    public TrailblazePowerConfig TrailblazePowerConfig { get; set; } = new();
    public ReceiveRewardsConfig ReceiveRewardsConfig { get; set; } = new();
    public CosmicStrifeConfig CosmicStrifeConfig { get; set; } = new();
    public MissionAccomplishedConfig MissionAccomplishedConfig { get; set; } = new();
}

public class StartGameConfig
{
    /// <summary>
    /// A new profile starts with starting the game, trailblaze power and rewards turned on.
    /// </summary>
    public bool StartGameIsEnabled { get; set; } = true;
    public string GamePath { get; set; } = string.Empty;
}

public class TrailblazePowerConfig
{
    public bool PowerIsEnabled { get; set; } = true;
    public List<TaskListEntry> TaskList { get; set; } = [];
    public bool IsReplenishEnabled { get; set; }
    public int ReplenishWay { get; set; }
    /// <summary>
    /// The run and replenish counts default to 1 rather than 0.
    /// </summary>
    public int ReplenishTimes { get; set; } = 1;
    public bool IsUseAssistant { get; set; }
    public bool IsUseBuildTarget { get; set; }
    public bool IsActivityEnabled { get; set; }

    // The activity levels are kept by name, so they survive a change in the backend's lists.
    public string GardenOfPlentyLevel1 { get; set; } = string.Empty;
    public string GardenOfPlentyLevel2 { get; set; } = string.Empty;
    public string RealmOfTheStrangeLevel { get; set; } = string.Empty;
    public string PlanarFissureLevel { get; set; } = string.Empty;
}

public class TaskListEntry
{
    public string Name { get; set; } = string.Empty;
    public int Count { get; set; } = 1;
}

public class ReceiveRewardsConfig
{
    public bool ReceiveRewardsIsEnabled { get; set; } = true;
}

public class CosmicStrifeConfig
{
    public bool CosmicStrifeIsEnabled { get; set; }
    public bool IsDivergentUniverseEnabled { get; set; }
    public int DivergentUniverseMode { get; set; }
    public int DivergentUniverseRuntimes { get; set; } = 1;
    public bool IsDivergentUniverseUseTechnique { get; set; }
    public bool IsPointRewardsEnabled { get; set; }
    public bool IsCurrencyWarsEnabled { get; set; }
    public string CurrencyWarsUsername { get; set; } = string.Empty;

    /// <summary>0 standard, 1 overclock, 2 opening reroll.</summary>
    public int CurrencyWarsMode { get; set; }
    public int CurrencyWarsDifficulty { get; set; }
    /// <summary>
    /// Kept by strategy title and matched against Cache.Strategies by the task page.
    /// </summary>
    public string CurrencyWarsStrategy { get; set; } = string.Empty;
    public int CurrencyWarsRuntimes { get; set; } = 1;
    /// <summary>
    /// The four reroll strings are shown only in mode 2, where IsCwNormalMode is false.
    /// </summary>
    public string CurrencyWarsRerollBossNames { get; set; } = string.Empty;
    public string CurrencyWarsRerollBossAffixes { get; set; } = string.Empty;
    public string CurrencyWarsRerollInvestEnvironments { get; set; } = string.Empty;
    public string CurrencyWarsRerollInvestStrategies { get; set; } = string.Empty;
}

/// <summary>
/// What to do once the run ends.
/// </summary>
public class MissionAccomplishedConfig
{
    public bool MissionIsEnabled { get; set; }
    public bool IsLogout { get; set; }
    public bool IsExitGame { get; set; }
    public bool IsExitApp { get; set; }
    public bool IsShutdown { get; set; }
    public bool IsSleep { get; set; }
}
