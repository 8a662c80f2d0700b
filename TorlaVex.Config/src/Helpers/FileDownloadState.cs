namespace TorlaVex.Config.Helpers;

/// <summary>
/// 文件下载状态
/// </summary>
public enum FileDownloadState
{
    /// <summary>
    /// 未开始
    /// </summary>
    Unstart,

    /// <summary>
    /// 开始中
    /// </summary>
    Starting,

    /// <summary>
    /// 下载中
    /// </summary>
    Downloading,

    /// <summary>
    /// 已完成
    /// </summary>
    Completed,

    /// <summary>
    /// 正在停止
    /// </summary>
    Stopping,

    /// <summary>
    /// 停止
    /// </summary>
    Stopped,

    /// <summary>
    /// 下载发生错误
    /// </summary>
    Error
}
