/*
 * Exposes each UI string as a public static property that forwards to the generated
 * Properties.Resources getter of the same name. Each read does a fresh ResourceManager lookup with
 * Properties.Resources.Culture, so values read after UiLocalization.Initialize follow the chosen
 * language, and reads made before it use whatever culture was current then.
 */
namespace SetUp.Localization;

/// <summary>Локализованные строки UI.</summary>
public static class Loc
{
  public static string Window_Title => Properties.Resources.Window_Title;

  public static string Loading_Text => Properties.Resources.Loading_Text;

  public static string Header_InstallComponents => Properties.Resources.Header_InstallComponents;

  public static string Label_IikoPluginsFolderPath => Properties.Resources.Label_IikoPluginsFolderPath;

  public static string Label_IikoCashServerFolderPath => Properties.Resources.Label_IikoCashServerFolderPath;

  public static string Label_DeviceId => Properties.Resources.Label_DeviceId;

  public static string Label_InstallationComponents => Properties.Resources.Label_InstallationComponents;

  public static string PluginComponentsHint => Properties.Resources.PluginComponentsHint;

  public static string Button_Close => Properties.Resources.Button_Close;

  public static string Button_SaveConfig => Properties.Resources.Button_SaveConfig;

  public static string Button_Uninstall => Properties.Resources.Button_Uninstall;

  public static string Button_Install => Properties.Resources.Button_Install;

  /// <summary>
  /// The tooltip variant carries the same text as OutdatedVersionBanner_Outdated.
  /// </summary>
  public static string ReleaseVersionOutdated => Properties.Resources.ReleaseVersionOutdated;

  public static string ReleaseVersionOutdatedTooltip => Properties.Resources.ReleaseVersionOutdatedTooltip;

  /// <summary>
  /// The NotSet and NotFound variants separate an empty path from a path whose folder does not
  /// exist.
  /// </summary>
  public static string PluginsFolderHint_NotSet => Properties.Resources.PluginsFolderHint_NotSet;

  public static string PluginsFolderHint_NotFound => Properties.Resources.PluginsFolderHint_NotFound;

  public static string CashServerFolderHint_NotSet => Properties.Resources.CashServerFolderHint_NotSet;

  public static string CashServerFolderHint_NotFound => Properties.Resources.CashServerFolderHint_NotFound;

  /// <summary>
  /// There is one banner text for each failing combination: both plugins and cash server, plugins
  /// only, or cash server only.
  /// </summary>
  public static string IikoPathsBanner_BothInactive => Properties.Resources.IikoPathsBanner_BothInactive;

  public static string IikoPathsBanner_PluginsInactive => Properties.Resources.IikoPathsBanner_PluginsInactive;

  public static string IikoPathsBanner_CashServerInactive => Properties.Resources.IikoPathsBanner_CashServerInactive;

  public static string InstallBlockedHint => Properties.Resources.InstallBlockedHint;

  public static string InactiveReason_NoPluginsPath => Properties.Resources.InactiveReason_NoPluginsPath;

  /// <summary>
  /// There are three outdated-version banners: the check failed, the version could not be
  /// determined, or a newer version exists.
  /// </summary>
  public static string OutdatedVersionBanner_CheckFailed => Properties.Resources.OutdatedVersionBanner_CheckFailed;

  public static string OutdatedVersionBanner_VersionUnavailable => Properties.Resources.OutdatedVersionBanner_VersionUnavailable;

  public static string OutdatedVersionBanner_Outdated => Properties.Resources.OutdatedVersionBanner_Outdated;

  public static string MessageBox_SaveConfigFailed => Properties.Resources.MessageBox_SaveConfigFailed;

  /// <summary>
  /// The text has a {0} slot, so it must go through string.Format, for example
  /// UiLocalization.Format("MessageBox_InstallSuccess", detail), before it is shown.
  /// </summary>
  public static string MessageBox_InstallSuccess => Properties.Resources.MessageBox_InstallSuccess;

  public static string MessageBox_UninstallFailed => Properties.Resources.MessageBox_UninstallFailed;

  public static string ComponentName_Placeholder => Properties.Resources.ComponentName_Placeholder;

  public static string Status_WillNotBeInstalled => Properties.Resources.Status_WillNotBeInstalled;

  /// <summary>
  /// Holds a {0} slot for the reason, and Status_WillNotBeInstalled is the same message without
  /// one.
  /// </summary>
  public static string Status_WillNotBeInstalledWithReason => Properties.Resources.Status_WillNotBeInstalledWithReason;

  public static string Status_NotInstalledOnTerminal => Properties.Resources.Status_NotInstalledOnTerminal;

  /// <summary>
  /// Holds a {0} slot that receives the folder in which the component was not found.
  /// </summary>
  public static string Tooltip_ComponentMissing => Properties.Resources.Tooltip_ComponentMissing;

  public static string Tooltip_WillInstallOnInstall => Properties.Resources.Tooltip_WillInstallOnInstall;
}
