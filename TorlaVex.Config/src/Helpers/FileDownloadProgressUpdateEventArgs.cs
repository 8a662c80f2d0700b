using System;

namespace TorlaVex.Config.Helpers
{
    /// <summary>
    /// 文件下载报告事件
    /// </summary>
    public class FileDownloadProgressUpdateEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// File Size (bytes)
        /// 文件大小为字节
        /// </summary>
        public long FileSize { get; }

        /// <summary>
        /// Current downloaded data size (bytes)
        /// 当前下载数据大小为字节
        /// </summary>
        public long CurSize { get; }

        /// <summary>
        /// Current download speed (byte/second)
        /// 当前下载速度为字节/秒
        /// </summary>
        public double Speed { get; }

        /// <summary>
        /// Progress percentage (0-100)
        /// 进度百分比（0-100）
        /// </summary>
        public double Progress { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// The values are stored exactly as given; nothing here checks that Progress stays within 0
        /// to 100 or that CurSize is no larger than FileSize.
        /// </summary>
        public FileDownloadProgressUpdateEventArgs(long fileSize, long curSize, double speed, double progress)
        {
            FileSize = fileSize;
            CurSize = curSize;
            Speed = speed;
            Progress = progress;
        }

        #endregion
    }
}
