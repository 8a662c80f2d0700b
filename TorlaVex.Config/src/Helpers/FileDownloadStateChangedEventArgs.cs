/*
 * Event data for a download state change, pairing the new FileDownloadState with an optional
 * exception. The one-argument constructor chains to the two-argument one with a null Exception, so
 * handlers must check it for null.
 */
using System;

namespace TorlaVex.Config.Helpers
{
    /// <summary>
    /// 文件下载状态更改后的事件参数
    /// </summary>
    public class FileDownloadStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 状态
        /// </summary>
        public FileDownloadState State { get; }

        /// <summary>
        /// 例外
        /// </summary>
        public Exception Exception { get; }

        public FileDownloadStateChangedEventArgs(FileDownloadState state) : this(state, null)
        {
        }
        public FileDownloadStateChangedEventArgs(FileDownloadState state, Exception exception)
        {
            State = state;
            Exception = exception;
        }
    }
}
