/*
 * Holds the shared SEM state in static fields and runs the startup flow. SemDataGet reads the
 * click data through SEMDataReport and copies its fields into AnalysisManager user info. For the
 * Baidu or 360 channels it then downloads the remote config, merges it with empty defaults into
 * config_dic, resolves credentials through SEMDataReport.SetTokenOrSign, and starts a background
 * loop that can resend the new-user conversion. SemDic is loaded from source.vid when the type
 * initializes; config_dic stays null until CompletDownConfigFile or GetLocationAccountData sets
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using TorlaVex.Tool.Model;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Threading.Tasks;
using TorlaVex.Tool.Enums;
using TorlaVex.Analysis;
using TorlaVex.Config;
using TorlaVex.Common.Enums;


namespace TorlaVex.AnalysisReport.Sem
{
    public class SemHelp
    {
        public static string url = SemUtil.GetEndpoint("SEM_CONFIG_URL", "https://config.example/pc-config/CAJReader/CAJReader_Install-Config.json");
        /// <summary>
        /// The directory passed is already absolute, so Path.Combine inside SemUtil drops the
        /// TorlaVexCleaner root. The file therefore sits in %AppData%\&lt;PackageName&gt;\Configs
        /// next to source.vid, and that folder is created during type initialization.
        /// </summary>
        public static string locationPath = SemUtil.CreatUserRoleFilePath("CAJReader_Install-Config.json", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AccountConfig.PackageName + "\\Configs");
        public static string BD_Url = "";

        public static readonly string PutDomainNameConfig_Url = SemUtil.GetEndpoint("SEM_DOMAIN_CONFIG_URL", "http://feedback.config.example/TorlaVexCleaner-PutDomainNameConfig.json");
        public static Dictionary<string, object> config_dic;
        /// <summary>
        /// GetSemDicData also assigns SemDic itself and returns the same dictionary; the field is
        /// null when source.vid is missing or unreadable.
        /// </summary>
        public static Dictionary<string, object> SemDic = GetSemDicData();

        /// <summary>
        /// Filled by SEMDataReport.SetTokenOrSign: sign and secret for 360, token for Baidu. An
        /// empty value makes the getters in SEMDataReport reload the local config.
        /// </summary>
        public static string config_sign = "";
        public static string config_secret = "";
        public static string config_token = "";
        /// <summary>
        /// Set by SetIsContainOrginUrl during the 360 credential lookup.
        /// </summary>
        public static bool IsContainOrginUrl { get; set; } = false;
        public SemHelp()
        {
        }
        public static void SemDataGet(bool isActive, DataServicesPlatform packageChannel)
        {
            int counts;
            // SendDownloaderMsg receives !isActive, so this immediate conversion is sent only when
            // isActive is true; the returned model is used either way.
            SEMReportModel semReportModel = SEMDataReport.SendDownloaderMsg(SemConvertType.CreatNewUser, !isActive);

            // Each non-empty field is stored under its own user-info key; a null model skips all
            // of them through ?..
            if (!string.IsNullOrEmpty(semReportModel?.keywordId))
            {
                AnalysisManager.AddUserInfoKeyValue("kid", semReportModel.keywordId);
            }
            if (!string.IsNullOrEmpty(semReportModel?.downExeName))
            {
                AnalysisManager.AddUserInfoKeyValue("downExexName", semReportModel.downExeName);
            }
            if (!string.IsNullOrEmpty(semReportModel?.creativeid))
            {
                AnalysisManager.AddUserInfoKeyValue("creativeid", semReportModel.creativeid);
            }
            if (!string.IsNullOrEmpty(semReportModel?.groupid))
            {
                AnalysisManager.AddUserInfoKeyValue("groupid", semReportModel.groupid);
            }
            if (!string.IsNullOrEmpty(semReportModel?.planid))
            {
                AnalysisManager.AddUserInfoKeyValue("planid", semReportModel.planid);
            }
            if (!string.IsNullOrEmpty(semReportModel?.qhclickid))
            {
                AnalysisManager.AddUserInfoKeyValue("qhclickid", semReportModel.qhclickid);
            }
            if (!string.IsNullOrEmpty(semReportModel?.pageVersion))
            {
                AnalysisManager.AddUserInfoKeyValue("pageVersion", semReportModel.pageVersion);
            }

            // The download runs synchronously before the loop starts, so when it succeeds the
            // loop's sends see the credentials it set.
            if (packageChannel == DataServicesPlatform.SemQh360Waibao || packageChannel == DataServicesPlatform.SemBaidu)
            {
                CompletDownConfigFile();


                counts = 0;
                // The body runs with counts 1, 2 and 3, waiting one second after each pass, and
                // returns on the fourth pass. It sends only when isActive is true, so together
                // with the call above an active start sends the new-user conversion four times.
                // Because new Task wraps an async lambda, t covers only the part before the first
                // await and does not track the rest of the loop.
                Task t = new Task(async () =>
                {
                    while (true)
                    {
                        counts++;
                        if (counts < 4)
                        {
                            //总重试次数为3次，即上报3次sem上报信息

                            if (isActive)
                            {
                                SEMDataReport.SendDownloaderMsg(SemConvertType.CreatNewUser);
                            }

                        }
                        else
                        {
                            return;
                        }
                        //每个1秒请求一次
                        await Task.Delay(1000);
                    }
                });
                t.Start();
            }

        }
        /// <summary>
        /// Empty url gives false. A download failure, an empty list or a null model gives true
        /// (fail-open). Otherwise it is true only if the url contains a listed domain.
        /// </summary>
        public static void SetIsContainOrginUrl(string url)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(url))
                {
                    IsContainOrginUrl = false;
                    return;
                }
                string mes = TorlaVex.Tool.Utils.HttpUtils.GetHtmlContent(PutDomainNameConfig_Url);
                PutDomainNameModel putDomain = JsonConvert.DeserializeObject<PutDomainNameModel>(mes);
                // ?. guards only a null model: a model whose list is null throws on Count, and the
                // catch then also sets true.
                if (putDomain == null || putDomain?.QH360SEM_DmainNameList.Count == 0)
                {
                    IsContainOrginUrl = true;
                    return;
                }
                foreach (string str in putDomain?.QH360SEM_DmainNameList)
                {
                    // Substring match, so a listed "b.com" also matches "sub.b.com" or any URL
                    // that merely contains the text.
                    if (url.Contains(str))
                    {
                        IsContainOrginUrl = true;
                        return;
                    }
                }
                IsContainOrginUrl = false;
            }
            catch (Exception e)
            {
                IsContainOrginUrl = true;
            }
        }
        /// <summary>
        /// Parses source.vid as a flat dictionary, which SetTokenOrSign uses to look up orginUrl.
        /// String values come back as strings, while nested objects come back as Newtonsoft JSON
        /// types. Returns null for a missing file or any error.
        /// </summary>
        public static Dictionary<string, object> GetSemDicData()
        {
            try
            {

                string rootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + AccountConfig.PackageName + "\\Configs"; //获取应用程序数据路径
                string filePath = "source.vid";
                string fullPath = System.IO.Path.Combine(rootPath, filePath); //获取文件所在路径
                if (System.IO.File.Exists(fullPath)) //判断文件是否存在
                {
                    string str = File.ReadAllText(fullPath); //传入文件路径，读取文件文本
                    SemDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(str); //序列化
                    return SemDic;
                }
                return null;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads DownExeName.txt from %AppData%\TorlaVexCleanerInstall, a different folder from the
        /// one GetDownFileData uses, and returns "" when the file is absent. Read errors are not
        /// caught here.
        /// </summary>
        public static string GetExeName()
        {
            string rootPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\TorlaVexCleanerInstall"; //获取应用程序数据路径
            string exeNameTextPath = Path.Combine(rootPath, "DownExeName.txt"); //获取文件所在路径
            if (File.Exists(exeNameTextPath))
            {
                return File.ReadAllText(exeNameTextPath); //传入文件路径，读取文件文本
            }
            return "";
        }
        /// <summary>
        /// Overwrites the local config file with the download, then merges in defaults. Any failure
        /// returns false, leaving config_dic as it was.
        /// </summary>
        public static bool CompletDownConfigFile()
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);

                using HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                long fileSize = httpWebResponse.ContentLength;

                using Stream httpStream = httpWebResponse.GetResponseStream();

                using Stream fileStream = new FileStream(locationPath, FileMode.Create);

                long downSize = 0;
                byte[] buffer = new byte[2048];
                // Copies in 2 KB chunks until Read returns 0.
                int readLength = httpStream.Read(buffer, 0, buffer.Length);

                while (readLength > 0)
                {
                    downSize = readLength + downSize;
                    fileStream.Write(buffer, 0, readLength);
                    readLength = httpStream.Read(buffer, 0, buffer.Length);
                }

                fileStream.Close();
                httpStream.Close();
                if (File.Exists(locationPath))
                {
                    string str = File.ReadAllText(locationPath);
                    // JavaScriptSerializer turns nested JSON objects into Dictionary<string,
                    // object>, which is what the "as Dictionary" casts in SetTokenOrSign expect.
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    config_dic = SortDifferentDic(serializer.Deserialize<Dictionary<string, object>>(str), SemUtil.SetDefaultConfig());
                    SEMDataReport.SetTokenOrSign();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds each default entry whose key the online dictionary lacks, then mutates and returns
        /// the online dictionary, so online values win. Example: an online {BDConfig: {...}} merged
        /// with defaults {BDConfig, QH360Config} keeps the online BDConfig and gains an empty
        /// QH360Config. A null online dictionary becomes a copy of the defaults.
        /// </summary>
        public static Dictionary<string, object> SortDifferentDic(Dictionary<string, object> onlineDic, Dictionary<string, object> locationDic)
        {
            try
            {
                if (onlineDic == null)
                {
                    onlineDic = new Dictionary<string, object>();
                }
                foreach (KeyValuePair<string, object> item in locationDic)
                {
                    if (!onlineDic.ContainsKey(item.Key))
                        onlineDic.Add(item.Key, item.Value);
                }
                return onlineDic;
            }
            catch (Exception e)
            {
                return onlineDic;
            }
        }

        /// <summary>
        /// Rebuilds config_dic from the file saved by CompletDownConfigFile, or from empty defaults
        /// when that file is absent or unreadable, and reruns SetTokenOrSign in every branch. With
        /// empty defaults no section key can match, so the credentials keep their earlier values.
        /// </summary>
        public static void GetLocationAccountData()
        {
            try
            {
                if (File.Exists(locationPath))
                {
                    string str = File.ReadAllText(locationPath);
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    config_dic = SortDifferentDic(serializer.Deserialize<Dictionary<string, object>>(str), SemUtil.SetDefaultConfig());
                    SEMDataReport.SetTokenOrSign();
                    Console.WriteLine("获取本地");
                }
                else
                {
                    config_dic = SemUtil.SetDefaultConfig();
                    SEMDataReport.SetTokenOrSign();
                }
            }

            catch (Exception e)
            {
                config_dic = SemUtil.SetDefaultConfig();
                SEMDataReport.SetTokenOrSign();
            }
        }
    }
}
