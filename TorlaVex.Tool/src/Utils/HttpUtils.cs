using System.Net;
using System.Text;

namespace TorlaVex.Tool.Utils
{
    public class HttpUtils
    {
        /// <summary>
        /// Fetches the URL with an HTTP GET and returns the body as UTF-8 text; an HTTP or network
        /// error throws a WebException.
        /// </summary>
        public static string GetHtmlContent(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(url);
            }
        }
    }
}
