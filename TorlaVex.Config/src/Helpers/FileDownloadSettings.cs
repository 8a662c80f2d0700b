using System.Collections.Generic;
using TorlaVex.Config.ConfigRelated;

namespace TorlaVex.Config.Helpers
{
    /// <summary>
    /// 文件下载设定
    /// </summary>
    public class FileDownloadSettings
    {
        /// <summary>
        /// 文件URL
        /// Url of the file to download
        /// </summary>
        public string FileUrl { get; }

        /// <summary>
        /// 保存文件路径
        /// Path of the file to save
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// 缓冲区长度
        /// Length of the buffer
        /// </summary>
        public int BufferLength { get; }

        /// <summary>
        /// 额外添加的HTTP请求头I
        /// Additional HTTP headers
        /// </summary>
        public IDictionary<string, string[]> Headers { get; } = new Dictionary<string, string[]>();

        /// <summary>
        /// 下载设定
        /// </summary>
        /// <param name="fileUrl">Url of the file to download 要下载的文件的URL</param>
        /// <param name="filePath">Path of the file to save 要保存文件路径</param>
        /// <param name="bufferLength">Length of the buffer 缓冲区长度</param>
        /// <exception cref="System.ArgumentException">Throw when the given buffer size is invalid</exception>
        public FileDownloadSettings(string fileUrl, string filePath, int bufferLength)
        {
            // Both strings are checked before any field is set, so an invalid call leaves no
            // partly built object.
            fileUrl.IsNullOrWhiteSpace(nameof(fileUrl));
            filePath.IsNullOrWhiteSpace(nameof(filePath));
            (bufferLength <= 0).CheckArgument(nameof(bufferLength));

            FileUrl = fileUrl;
            FilePath = filePath;
            BufferLength = bufferLength;
        }

        /// <summary>
        /// 下载设定
        /// </summary>
        /// <param name="fileUrl">Url of the file to download 要下载的文件的URL</param>
        /// <param name="filePath">Path of the file to save 要保存文件路径</param>
        public FileDownloadSettings(string fileUrl, string filePath) : this(fileUrl, filePath, 81920)
        {
        }
    }
}
