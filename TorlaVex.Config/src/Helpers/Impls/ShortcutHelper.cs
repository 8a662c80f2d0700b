/*
 * Writes Windows shortcut files by driving the WScript.Shell COM object through late-bound dynamic
 * calls. CreateToDesktop turns a bare name into a full path under the current user's desktop and
 * passes a ShortcutInfo to Create. Create checks the info, sets the link properties and saves the
 * file. The Try variants wrap these calls and turn any exception into false.
 */
using System;
using System.IO;
using TorlaVex.Config.ConfigRelated;

namespace TorlaVex.Config.Helpers.Impls;

/// <summary>
/// 快捷方式帮助操作
/// </summary>
public class ShortcutHelper : IShortcutHelper
{
    #region Public Methods
    /// <summary>
    /// 在桌面上创建快捷方式
    /// </summary>
    /// <param name="shortcutName">快捷方式名称</param>
    /// <param name="targetPath">目标路径</param>
    /// <param name="description">描述</param>
    /// <param name="workingDirectory">工作目录</param>
    /// <param name="iconLocation">图标地址</param>
    public void CreateToDesktop(string shortcutName, string targetPath, string? description = null, string? workingDirectory = null, string? iconLocation = null)
    {
        Verify.IsNullOrWhiteSpace(shortcutName, nameof(shortcutName));
        Verify.IsNullOrWhiteSpace(targetPath, nameof(targetPath));

        string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        // The suffix check ignores case, so "Docs" becomes "Docs.lnk" while "Site.URL" is kept as
        // given.
        if (!shortcutName.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) && !shortcutName.EndsWith(".url", StringComparison.OrdinalIgnoreCase))
        {
            shortcutName += ".lnk";
        }
        // Path.Combine drops the desktop part if shortcutName is itself a rooted path.
        string shortcutPath = Path.Combine(desktopPath, shortcutName);
        Create(new ShortcutInfo
        {
            Description = description,
            IconLocation = iconLocation,
            ShortcutPath = shortcutPath,
            TargetPath = targetPath,
            WorkingDirectory = workingDirectory
        });
    }

    /// <summary>
    /// 在桌面上创建快捷方式
    /// </summary>
    /// <param name="shortcutName">快捷方式名称</param>
    /// <param name="targetPath">目标路径</param>
    /// <param name="description">描述</param>
    /// <param name="workingDirectory">工作目录</param>
    /// <param name="iconLocation">图标地址</param>
    public bool TryCreateToDesktop(string shortcutName, string targetPath, string? description = null, string? workingDirectory = null, string? iconLocation = null)
    {
        try
        {
            CreateToDesktop(shortcutName, targetPath, description, workingDirectory, iconLocation);
            return true;
        }
        catch
        {
            // Validation errors and COM failures both end up here as false.
            return false;
        }
    }

    /// <summary>
    /// 创建快捷方式
    /// </summary>
    /// <param name="shortcutInfo">快捷方式信息</param>
    public void Create(ShortcutInfo shortcutInfo)
    {
        Verify.IsNull(shortcutInfo,nameof(shortcutInfo));
        // The parameter name reported in the ArgumentException is the dotted form, for example
        // shortcutInfo.ShortcutPath.
        Verify.IsNullOrWhiteSpace(shortcutInfo.ShortcutPath, $"{nameof(shortcutInfo)}.{nameof(shortcutInfo.ShortcutPath)}");
        Verify.IsNullOrWhiteSpace(shortcutInfo.TargetPath, $"{nameof(shortcutInfo)}.{nameof(shortcutInfo.TargetPath)}");

        // If the ProgID is not registered, the type is null and CreateInstance throws, which
        // TryCreate reports as false.
        Type type = Type.GetTypeFromProgID("WScript.Shell");
        dynamic activeX = Activator.CreateInstance(type);
        dynamic link = activeX.CreateShortcut(shortcutInfo.ShortcutPath);

        link.TargetPath = shortcutInfo.TargetPath;
        // Optional values are written only when they hold visible text, so null or blank entries
        // leave the shell's defaults in place.
        if(!string.IsNullOrWhiteSpace(shortcutInfo.WorkingDirectory))
        {
            link.WorkingDirectory = shortcutInfo.WorkingDirectory;
        }
        if (!string.IsNullOrWhiteSpace(shortcutInfo.IconLocation))
        {
            link.IconLocation = shortcutInfo.IconLocation;
        }
        if (!string.IsNullOrWhiteSpace(shortcutInfo.Description))
        {
            link.Description = shortcutInfo.Description;
        }
        // Nothing is written to disk until Save; the earlier property assignments only change the
        // in-memory link object.
        link.Save();
    }

    /// <summary>
    /// 创建快捷方式
    /// </summary>
    /// <param name="shortcutInfo">快捷方式信息</param>
    /// <returns></returns>
    public bool TryCreate(ShortcutInfo shortcutInfo)
    {
        try
        {
            Create(shortcutInfo);
            return true;
        }
        catch
        {
            return false;
        }
    }

    #endregion
}
