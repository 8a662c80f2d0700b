using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 快捷方式帮助操作
/// </summary>
[DefaultImplementType(typeof(ShortcutHelper))]
public interface IShortcutHelper : IHelper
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
    void CreateToDesktop(string shortcutName, string targetPath, string? description = null, string? workingDirectory = null, string? iconLocation = null);

    /// <summary>
    /// 在桌面上创建快捷方式
    /// </summary>
    /// <param name="shortcutName">快捷方式名称</param>
    /// <param name="targetPath">目标路径</param>
    /// <param name="description">描述</param>
    /// <param name="workingDirectory">工作目录</param>
    /// <param name="iconLocation">图标地址</param>
    bool TryCreateToDesktop(string shortcutName, string targetPath, string? description = null, string? workingDirectory = null, string? iconLocation = null);

    /// <summary>
    /// 创建快捷方式
    /// </summary>
    /// <param name="shortcutInfo">快捷方式信息</param>
    void Create(ShortcutInfo shortcutInfo);

    /// <summary>
    /// 创建快捷方式
    /// </summary>
    /// <param name="shortcutInfo">快捷方式信息</param>
    /// <returns></returns>
    bool TryCreate(ShortcutInfo shortcutInfo);

    #endregion
}
