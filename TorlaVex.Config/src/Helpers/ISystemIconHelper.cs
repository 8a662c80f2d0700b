using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;
using System.Drawing;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 系统图标帮助操作
/// </summary>
[DefaultImplementType(typeof(SystemIconHelper))]
public interface ISystemIconHelper : IHelper
{
    #region Public Methods
    /// <summary>
    /// 获取文件图标
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    Icon? GetFileIcon(string fileName, bool isSmallIcon);

    /// <summary>
    /// 获取文件夹图标
    /// </summary>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    Icon? GetFolderIcon(bool isSmallIcon);

    /// <summary>
    /// 获取文件夹图标
    /// </summary>
    /// <param name="folderName">文件夹的路径</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    Icon? GetFolderIcon(string folderName, bool isSmallIcon);

    /// <summary>
    /// 获取驱动器图标
    /// </summary>
    /// <param name="driverMark">驱动器标志</param>
    /// <param name="isSmallIcon">是否获取小图标</param>
    /// <returns></returns>
    Icon? GetDriverIcon(char driverMark, bool isSmallIcon);
    #endregion
}
