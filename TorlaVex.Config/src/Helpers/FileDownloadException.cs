/*
 * Exception for file download failures; it carries a message and, optionally, the underlying
 * exception as InnerException.
 */
using System;

namespace TorlaVex.Config.Helpers
{
    public class FileDownloadException : Exception
    {
        public FileDownloadException(string message) : base(message)
        {

        }

        public FileDownloadException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
