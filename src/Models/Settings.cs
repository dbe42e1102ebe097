namespace SRAFrontend.Models;

public class Settings
{
    public DisplaySettings Display { get; set; } = new();

    public string BackendUrl { get; set; } = "http://127.0.0.1:5280/";

    /// <summary>
    /// Hotkey name → key, sent with each task run; the backend listens for them during the run.
    /// </summary>
    public Dictionary<string, string> Hotkeys { get; set; } = new() { ["StopTask"] = "F9" };
}

public class DisplaySettings
{
    public bool IsRememberWindow { get; set; } = true;
    public int WindowState { get; set; }
    public double WindowWidth { get; set; }
    public double WindowHeight { get; set; }
    public int WindowPositionX { get; set; }
    public int WindowPositionY { get; set; }
}
