/*
 * Holds the app's static identity and path settings: the package name, the channel read from
 * AppConfig.Group, per-channel title and icon choices, and data folders under the user's roaming
 * profile and the program folder. AppName, AppIcon and AppIconImg branch on PackageChannel, which
 * is fixed when the class initializes. The folder getters create their directory on each read, and
 * SampleFilePath also creates an empty file, so callers always get a path that exists.
 */
using Torlavex.Models.App;
using TorlaVex.Common.Enums;
using System;
using System.Windows.Media.Imaging;

namespace TorlaVex.Config
{
    /// <summary>Oauth2 认证信息</summary>
    public static class AccountConfig
    {
        /// <summary>注册表路径</summary>
        private const string AppRegPath = @"HKEY_CURRENT_USER\Software\TorlaVex\windows.torlavex.CajReader";
        /// <summary>
        /// AppDataPath appends this name to the roaming ApplicationData folder, and TranslatePath
        /// builds on that. Static initializers run in textual order, so this field must stay above
        /// AppDataPath. If it were moved below, it would still be null when AppDataPath is built,
        /// and the path would end in a bare backslash.
        /// </summary>
        public static readonly string PackageName = "windows.torlavex.CajReader";

        /// <summary>
        /// Computed once when the class is first used; changing AppConfig.Group afterwards affects
        /// neither this value nor the getters that branch on it.
        /// </summary>
        public static readonly DataServicesPlatform PackageChannel = (DataServicesPlatform)AppConfig.Group;

        public static string _appName;
        public static string AppName
        {
            get
            {
                // Only B360 selects the separate title key; every other channel uses L_App_Title,
                // and the lookup runs again on each read rather than being cached.
                if (PackageChannel == DataServicesPlatform.B360)
                {
                    return CamoryUI.CUI.GetLang("L_App_Title360");
                }
                else
                {
                    return CamoryUI.CUI.GetLang("L_App_Title");
                }
            }
        }
        /// <summary> 翻译词典路径</summary>
        public static string _translatePath;
        public static string TranslatePath
        {
            get
            {
                var sourcePath = System.IO.Path.Combine(AppDataPath, "Translate");
                // CreateDirectory also builds any missing parents, so the first read creates the
                // package folder too, giving for example
                // %APPDATA%\windows.torlavex.CajReader\Translate.
                if (!System.IO.Directory.Exists(sourcePath))
                {
                    System.IO.Directory.CreateDirectory(sourcePath);
                }
                return sourcePath;
            }
        }

        public static string _sampleFilePath;
        public static string SampleFilePath
        {
            get
            {
                // This folder sits under the executable's base directory, not AppData; if that
                // folder is not writable, CreateDirectory or File.Create throws out of the getter.
                var sourcePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TopSecret");
                if (!System.IO.Directory.Exists(sourcePath))
                {
                    System.IO.Directory.CreateDirectory(sourcePath);
                }
                //如果不存在则返回一个空文件
                var sampleFilePath = System.IO.Path.Combine(sourcePath, "F9E3C522-8B3B-CD4D-4A16-618812E54905.pdf");
                if (!System.IO.File.Exists(sampleFilePath))
                {
                    // Close releases the handle that File.Create opens, leaving a zero-byte file
                    // that later callers can open.
                    System.IO.File.Create(sampleFilePath).Close();
                }
                return sampleFilePath;
            }


        }

        public static readonly string WechatAppId = "<WECHAT_APP_ID>";

        public static readonly string WechatSecretId = "<WECHAT_SECRET>";

        public static readonly string AliAppId = "<ALIPAY_APP_ID>";

        public static readonly string AuthKey = "<AUTH_KEY>";

        public static string _appicon;

        public static string AppIcon
        {
            get
            {
                if (PackageChannel == DataServicesPlatform.BZ)
                {
                    return "/CamoryPDF;component/caj_BZ.ico";
                }
                return "/CamoryPDF;component/icon.ico";
            }
        }


        /// <summary>
        /// Builds a new BitmapImage from the same pack URIs as AppIcon on every read; keep both
        /// branches in step with AppIcon when changing icons.
        /// </summary>
        public static BitmapImage AppIconImg
        {
            get
            {
                if (PackageChannel == DataServicesPlatform.BZ)
                {
                    return new BitmapImage(new Uri("/CamoryPDF;component/caj_BZ.ico", UriKind.Relative));
                }
                return new BitmapImage(new Uri("/CamoryPDF;component/icon.ico", UriKind.Relative));
            }
        }
        #region 定制
        public static readonly string PackageName_BZ = "windows.garvivio.CajReader";

        public static readonly string WechatAppId_BZ = "<WECHAT_APP_ID_BZ>";

        public static readonly string WechatSecretId_BZ = "<WECHAT_SECRET_BZ>";

        public static readonly string AliAppId_BZ = "<ALIPAY_APP_ID_BZ>";

        public static readonly string AuthKey_BZ = "<AUTH_KEY_BZ>";

        public static readonly long LenovoMchId = 0;

        public static readonly long LenovoAppId = 0;

        public static readonly string QihuIntermodalAppId = "<QIHU_APP_ID>";

        public static readonly ulong QihuIntermodalQid = 0;

        public static readonly string QihuIntermodalAppSecret = "<QIHU_APP_SECRET>";

        public static readonly string LenovoPublicKey = @"MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA2z31RsaF3jCEuC4xksXN0e8iAtbKa2v7tPb7XvyJXSGdjrXDOP7mO7MkdzVTdlpB92QOobKLmbLIOaYRg0ZWEusrOK5Nbi3VM1dsnYJ4YfqGIDc05M48LcScfy60/ZfD9YVkKIqLqBCcaKySuKHF5Nz6tkhkiZu8xXeX4cpF1wc681puRHqvSOzDRnbiRZqyKmwPEquwgOxfd/mPMNujN6c4NxXS65jijto61/opkUsbvOsNcLGmFhDkksr27K2w94XyYBpaymC7V18ReBz2H6psjDBh0jV0vyot6ckCWNLmmdgjtjscH5GxlhPWWB/HFtZngCdaBv2Jpz4pmwW3ewIDAQAB
";

        public static readonly string LenovoPrivateKey = "<LENOVO_PRIVATE_KEY>";
        #endregion


        /// <summary>
        /// These are full key names starting with the hive, the form that Registry.SetValue and
        /// Registry.GetValue in UserConfigureHelper take; both sit under the app's own key.
        /// </summary>
        public static string InstallRegPath = @"HKEY_CURRENT_USER\Software\TorlaVex\windows.torlavex.CajReader\Install";
        public static string UninstallRegPath = @"HKEY_CURRENT_USER\Software\TorlaVex\windows.torlavex.CajReader\Uninstall";

        /// <summary>应用程序数据文件夹</summary>
        public static readonly string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + PackageName;

        #region 更新

        public static readonly string username = "<UPDATE_USERNAME>";

        public static readonly string password = "<UPDATE_PASSWORD>";

        #endregion
    }
}
