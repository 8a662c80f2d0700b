using TorlaVex.Config.Attributes;
using TorlaVex.Config.Helpers.Impls;
using System;
using System.Threading.Tasks;

namespace TorlaVex.Config.Helpers;

/// <summary>
/// 文件下载帮助操作
/// </summary>
[DefaultImplementType(typeof(FileDownloadHelper))]
public interface IFileDownloadHelper : IHelper
{
    #region Public Properties
    /// <summary>
    /// 文件大小
    /// </summary>
    long FileSize { get; }

    /// <summary>
    /// 已下载的大小
    /// </summary>
    long DownloadedSize { get; }

    /// <summary>
    /// 检测下载大小
    /// </summary>
    bool MonitorDownloadProgress { get; set; }

    /// <summary>
    /// 下载设置
    /// </summary>
    FileDownloadSettings Settings { get; }

    /// <summary>
    /// 下载状态
    /// </summary>
    FileDownloadState State { get; }

    /// <summary>
    /// 最近一次异常
    /// </summary>
    Exception LastError { get; }
    #endregion

    #region Public Events

    /// <summary>
    /// 文件进度更新事件
    /// </summary>
    event EventHandler<FileDownloadProgressUpdateEventArgs>? FileDownloadProgressUpdate;

    /// <summary>
    /// 文件下载状态改变事件
    /// </summary>
    event EventHandler<FileDownloadStateChangedEventArgs>? FileDownloadStateChanged;

    #endregion

    #region Public Methods
    /// <summary>
    /// 开始文件下载
    /// </summary>
    /// <param name="settings">下载设置</param>
    Task Start(FileDownloadSettings settings);

    /// <summary>
    /// 开始文件下载
    /// </summary>
    /// <param name="fileUrl">文件地址</param>
    /// <param name="filePath">文件路径</param>
    /// <param name="bufferLength">缓冲区长度</param>
    Task Start(string fileUrl, string filePath, int bufferLength = 81920);

    /// <summary>
    /// 停止下载
    /// </summary>
    void Stop();
    #endregion
}
