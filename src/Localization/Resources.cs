namespace SRAFrontend.Localization;

/// <summary>
/// The interface strings the views look up with x:Static.
/// </summary>
public static class Resources
{
    /// <summary>
    /// The ButtonTipText strings describe the start modes that StartModeText names with AllText,
    /// CurrentText and SaveOnlyText.
    /// </summary>
    public static string AllButtonTipText => "依次运行全部配置";
    public static string AllText => "全部";
    public static string ConfigInputMarkText => "输入新配置名称";
    public static string CosmicStrifeText => "旷宇纷争";
    public static string CurrentButtonTipText => "只运行当前配置";
    public static string CurrentConfigText => "当前配置";
    public static string CurrentText => "当前";
    public static string EnsureText => "确定";
    public static string ExtensionText => "扩展";
    public static string GithubToolTipText => "源代码";
    public static string InTheEndText => "任务完成后";
    public static string NewConfigText => "新建配置";
    public static string ReceiveRewardsText => "领取奖励";
    public static string RemoveConfigText => "删除当前配置";
    public static string SaveOnlyButtonTipText => "只保存配置，不运行";
    public static string SaveOnlyText => "仅保存";
    public static string SponsorText => "赞助";
    public static string StartButtonTipText => "保存配置并开始运行";
    public static string StartGameText => "启动游戏";
    public static string StopText => "停止";
    public static string TrailblazePowerText => "清体力";
    public static string WebsiteToolTipText => "官网";
}
