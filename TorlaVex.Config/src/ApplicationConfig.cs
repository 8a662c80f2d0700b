using Newtonsoft.Json;
namespace TorlaVex.Config
{
    public class ApplicationConfig
    {
        /// <summary>
        /// Root key under the current user's hive; each path below appends one subkey to it.
        /// </summary>
        private const string AppRegPath = "HKEY_CURRENT_USER\\Software\\TorlaVex\\PictureViewer";
        public static string InstallRegPath = AppRegPath + "\\Install";
        public static string UninstallRegPath = AppRegPath + "\\Uninstall";
        public static string ABTestRegPath = AppRegPath + "\\ABTest";
        public static string UserRegPath = AppRegPath + "\\User";
        public static string FunctionRegPath = AppRegPath + "\\Function";
        /// <summary>
        /// Static initializers run in declaration order, so FunctionRegPath must stay above this
        /// line; otherwise it is still null here and this value becomes just "\\BrowserPrivacy".
        /// </summary>
        public static string BrowserPrivacyRegPath = FunctionRegPath + "\\BrowserPrivacy";
        public ApplicationConfig() { }
    }
}
