using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;
using System.Collections.Generic;
using System.IO;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 文件帮助操作
/// </summary>
[DefaultImplementType(typeof(FileHelper))]
public interface IFileHelper : IHelper
{
    #region Public Methods
    /// <summary>
    /// 尝试删除文件
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <returns></returns>
    bool TryDeleteFile(string filePath);

    /// <summary>
    /// 获取目录下的文件系统信息
    /// </summary>
    /// <param name="directory">目录</param>
    /// <returns></returns>
    IEnumerable<FileSystemInfo> GetFileSystemInfos(string directory);

    /// <summary>
    /// 修改文件大小单位
    /// </summary>
    /// <param name="size">文件大小</param>
    /// <param name="sizeUnit">文件大小单位</param>
    /// <param name="outputSizeUnit">输出大小单位</param>
    /// <returns></returns>
    double ChangeFileSizeUnit(double size, FileSizeUnit sizeUnit, FileSizeUnit outputSizeUnit);

    /// <summary>
    /// 自动修改文件大小单位
    /// </summary>
    /// <param name="size">文件大小</param>
    /// <param name="sizeUnit">文件大小单位</param>
    /// <param name="outputSizeUnit">输出文件大小单位</param>
    /// <returns></returns>
    double ChangeFileSizeUnitAuto(double size, FileSizeUnit sizeUnit, out FileSizeUnit outputSizeUnit);

    /// <summary>
    /// 将文件大小转为其文件大小单位的文本
    /// </summary>
    /// <param name="size">文件大小</param>
    /// <param name="sizeUnit">文件大小单位</param>
    /// <param name="outputSizeUnit">输出大小单位</param>
    /// <param name="format">格式</param>
    /// <returns></returns>
    string FileSizeToString(double size, FileSizeUnit sizeUnit, FileSizeUnit outputSizeUnit,string format = "0.00");

    /// <summary>
    /// 自动将文件大小转为其文件大小单位的文本
    /// </summary>
    /// <param name="size">文件大小</param>
    /// <param name="sizeUnit">文件大小单位</param>
    /// <param name="format">格式</param>
    /// <returns></returns>
    string FileSizeToStringAuto(double size, FileSizeUnit sizeUnit = FileSizeUnit.Bytes, string format = "0.00");
    #endregion
}
