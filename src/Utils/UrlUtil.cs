using System.Diagnostics;

namespace SRAFrontend.Utils;

public static class UrlUtil
{
    /// <summary>
    /// Opens the address in the system browser.
    /// </summary>
    public static void OpenUrl(string url)
    {
        if (OperatingSystem.IsWindows())
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        else
            Process.Start(OperatingSystem.IsMacOS() ? "open" : "xdg-open", url);
    }
}
