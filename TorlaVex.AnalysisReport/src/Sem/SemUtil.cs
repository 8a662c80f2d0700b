/*
 * Resolves endpoint URLs from environment settings and builds folder paths under roaming app data,
 * creating folders on demand. SetDefaultConfig supplies the empty BDConfig and QH360Config
 * sections that SemHelp merges under the downloaded config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorlaVex.Config;

namespace TorlaVex.AnalysisReport.Sem
{
    /// <summary>
    /// Path helpers rooted at %AppData%\TorlaVexCleaner, plus the default empty ad config.
    /// </summary>
    public class SemUtil
    {
        private static readonly string AppName = "TorlaVexCleaner";

        /// <summary>
        /// The NP_APP_ environment setting named envKey (see AppEnv.GetEnvVal) when it is set,
        /// else the URL named in the code.
        /// </summary>
        public static string GetEndpoint(string envKey, string defaultUrl)
        {
            var url = AppEnv.Current.GetEnvVal(envKey);
            // A whitespace-only setting counts as unset.
            return string.IsNullOrWhiteSpace(url) ? defaultUrl : url;
        }
        public static string GetRootFolder()
        {

            string roamingPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            return roamingPath + "\\" + AppName;

        }
        /// <summary>
        /// For an empty fileName the directory is still created first, and "" is returned.
        /// </summary>
        public static string CreatUserRoleFilePath(string fileName, string directoryName)
        {
            string folderPath = CreateFileDirectoryIfNeed(directoryName);
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            return System.IO.Path.Combine(folderPath, fileName);
        }
        /// <summary>
        /// An absolute directoryName replaces the root entirely under Path.Combine, as happens for
        /// SemHelp.locationPath. CreateDirectory does nothing for an existing folder. If it fails,
        /// the path is still returned, so the folder may not exist.
        /// </summary>
        public static string CreateFileDirectoryIfNeed(string directoryName)
        {
            string rootFolder = GetRootFolder();
            if (!string.IsNullOrEmpty(directoryName))
            {
                rootFolder = System.IO.Path.Combine(rootFolder, directoryName);
            }
            try
            {
                Directory.CreateDirectory(rootFolder);
                return rootFolder;
            }
            catch (Exception ex)
            {
                return rootFolder;
            }
        }
        /// <summary>
        /// Builds new dictionaries on every call, so SortDifferentDic's changes to a merged result
        /// never carry over to later calls.
        /// </summary>
        public static Dictionary<string, object> SetDefaultConfig()
        {
            Dictionary<string, object> initDic = new Dictionary<string, object>();
            Dictionary<string, object> bdDic = new Dictionary<string, object>();
            Dictionary<string, object> appcpaDic = new Dictionary<string, object>();
            Dictionary<string, object> qh360Dic = new Dictionary<string, object>();
            initDic.Add("BDConfig", bdDic);
            initDic.Add("QH360Config", qh360Dic);
            return initDic;
        }
    }
}
