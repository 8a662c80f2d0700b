/*
 * Runs the analytics and SEM reporting helpers against a LoopbackServer that answers fixed paths
 * with canned JSON. It checks both the console lines the analytics calls print and the requests
 * the SEM calls send. The constructor clears the Configs folder, maps /config, /domains, /qh and
 * /baidu, and points the four NP_APP_SEM_* variables at those paths. Dispose stops the server and
 * clears the folder again, so no source.vid or downloaded config outlives a test. Tests that
 * depend on the channel put their assertions in a static method and hand it to Channel.Run with
 * that channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TorlaVex.AnalysisReport;
using TorlaVex.AnalysisReport.Sem;
using TorlaVex.Common.Enums;
using TorlaVex.Config;
using TorlaVex.Tool.Enums;
using Xunit;

namespace TorlaVex.Tests
{
    public class AnalysisReportTests : IDisposable
    {
        /// <summary>
        /// The site parameter here is key1, the only key under which Config holds a token, a sign
        /// and a secret. land.example is the one domain the /domains answer lists.
        /// </summary>
        private const string OrginUrl = "https://land.example/download?site=key1";
        /// <summary>
        /// Kept as one exact string because a test compares the downloaded file with it character
        /// for character; the extra "Other" key shows that keys beyond the two known ones survive
        /// loading.
        /// </summary>
        private const string Config = "{\"BDConfig\":{\"key1\":\"BD-TOKEN\"},\"QH360Config\":{\"key1\":{\"sign\":\"SIGN\",\"secret\":\"SECRET\"}},\"Other\":1}";

        private static readonly string s_configs = AccountConfig.AppDataPath + "\\Configs";
        private readonly LoopbackServer _server = new LoopbackServer();

        public AnalysisReportTests()
        {
            Directory.CreateDirectory(s_configs);
            // Only files are removed; a source.vid left over from an earlier test would hand the
            // no-source test an origin URL.
            ClearConfigs();
            _server.Map("/config", Config);
            _server.Map("/domains", "{\"QH360SEM_DmainNameList\":[\"land.example\"]}");
            _server.Map("/qh", "{}");
            _server.Map("/baidu", "{}");
            // Set on every construction because a test may repoint the domain list at an unmapped
            // path.
            SetEndpoints("config", "domains");
        }

        public void Dispose()
        {
            _server.Dispose();
            ClearConfigs();
        }

        /// <summary>
        /// Only the config and domain list paths vary; naming a path the server does not map makes
        /// that fetch fail, as FailedDomainFetchCountsAsContained needs.
        /// </summary>
        private void SetEndpoints(string config, string domains)
        {
            Environment.SetEnvironmentVariable("NP_APP_SEM_CONFIG_URL", _server.Url + config);
            Environment.SetEnvironmentVariable("NP_APP_SEM_DOMAIN_CONFIG_URL", _server.Url + domains);
            Environment.SetEnvironmentVariable("NP_APP_SEM_QH360_API", _server.Url + "qh");
            Environment.SetEnvironmentVariable("NP_APP_SEM_BAIDU_API", _server.Url + "baidu");
        }

        private static void ClearConfigs()
        {
            foreach (var file in Directory.GetFiles(s_configs))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The anonymous object's property names become the JSON keys, so they must match the field
        /// names the readers look up, such as orginUrl and qhclickid.
        /// </summary>
        private static void WriteSourceVid(object fields) => File.WriteAllText(Path.Combine(s_configs, "source.vid"), JObject.FromObject(fields).ToString());

        /// <summary>
        /// Filters to POSTs before parsing, so the config GET that SemDataGet makes is never handed
        /// to JObject.Parse.
        /// </summary>
        private List<JObject> Posts(string path) => _server.Requests.Where(r => r.Path == path && r.Method == "POST").Select(r => JObject.Parse(r.Body)).ToList();

        /// <summary>
        /// The previous writer is restored in finally, so an assertion failing inside the action
        /// does not leave later output going into the discarded StringWriter.
        /// </summary>
        private static string CaptureConsole(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void AnalysisReportHelper_ReachesAnalysisManagerInOrder()
        {
            var output = CaptureConsole(() =>
            {
                AnalysisReportHelper.Init("pkg", "1.0", DataServicesPlatform.SemBaidu, 1, 2, false);
                AnalysisReportHelper.Report_Convert("pdf", "docx", "start");
                AnalysisReportHelper.Report_VipBuy(PrivilegeCategory.Vip, 30, "CNY", "wechat", "N1", true, "menu");
                AnalysisReportHelper.Report_Exception(new InvalidOperationException("boom"));
                AnalysisReportHelper.Report_Exit();
            });

            // Init prints nothing, so five calls give four lines, and RemoveEmptyEntries drops the
            // empty piece after the last newline. Each line is "[analytics package version
            // channel] event" followed by key=value pairs in the order they were added. Reason and
            // Exception are left empty, and Report_Exit arrives as a page load named Exit.
            Assert.Equal(new[]
            {
                "[analytics pkg 1.0 SemBaidu] 转换 OriginFileType=pdf, ConvertFileType=docx, State=start, Reason=, Exception=",
                "[analytics pkg 1.0 SemBaidu] Purchase category=Vip, amount=30, unit=CNY, channel=wechat, orderNo=N1, suc=True, purchaseSource=menu",
                "[analytics pkg 1.0 SemBaidu] Exception type=System.InvalidOperationException, message=boom",
                "[analytics pkg 1.0 SemBaidu] PageLoad page=Exit",
            }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void ConverterStep_NamesTheStep()
        {
            // The step code picks the suffix placed after the type name: "1" gives select, "2"
            // start, "3" finish.
            Assert.Equal("Visit_start", ConverterStep.TransStepName(SemConvertType.Visit, "2"));
            Assert.Equal("Visit_finish", ConverterStep.TransStepName(SemConvertType.Visit, "3"));
            Assert.Equal("Visit_select", ConverterStep.TransStepName(SemConvertType.Visit, "1"));
        }

        [Fact]
        public void GetMD5WithString_Gives32LowercaseHexCharacters()
        {
            // The expected digest is written in lowercase, so an uppercase result fails even when
            // the bytes match.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SEMDataReport.GetMD5WithString("abc"));
        }

        [Fact]
        public void SemUtil_BuildsPathsUnderItsRoot()
        {
            Assert.EndsWith("TorlaVexCleaner", SemUtil.GetRootFolder());
            Assert.Equal(Path.Combine(SemUtil.GetRootFolder(), "TestDir", "a.json"), SemUtil.CreatUserRoleFilePath("a.json", "TestDir"));
            // An empty file name gives "" yet the folder is still created, as the next assertion
            // checks.
            Assert.Equal("", SemUtil.CreatUserRoleFilePath("", "TestDir2"));
            Assert.True(Directory.Exists(Path.Combine(SemUtil.GetRootFolder(), "TestDir2")));
        }

        [Fact]
        public void SemHelp_DownloadsConfigAndReadsLocalFiles()
        {
            WriteSourceVid(new { orginUrl = OrginUrl });
            // The setup name is written to an install folder under the roaming application data
            // path, where GetExeName is expected to find it.
            var installDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\TorlaVexCleanerInstall";
            Directory.CreateDirectory(installDir);
            File.WriteAllText(Path.Combine(installDir, "DownExeName.txt"), "setup_key1.exe");

            Channel.Run(0, DownloadsConfigAndReadsLocalFiles);
        }

        private static void DownloadsConfigAndReadsLocalFiles()
        {
            // GetSemDicData must give the same parsed source.vid fields as the SemDic property.
            Assert.Equal(OrginUrl, SemHelp.SemDic["orginUrl"]);
            Assert.Equal(OrginUrl, SemHelp.GetSemDicData()["orginUrl"]);
            Assert.Equal("setup_key1.exe", SemHelp.GetExeName());

            // A successful download returns true, writes the body unchanged to locationPath and
            // fills config_dic with the top-level keys in file order, with nested objects as
            // Dictionary<string, object>.
            Assert.True(SemHelp.CompletDownConfigFile());
            Assert.Equal(Config, File.ReadAllText(SemHelp.locationPath));
            Assert.Equal(new[] { "BDConfig", "QH360Config", "Other" }, SemHelp.config_dic.Keys);
            Assert.Equal("BD-TOKEN", ((Dictionary<string, object>)SemHelp.config_dic["BDConfig"])["key1"]);

            // Clearing config_dic and reloading shows that GetLocationAccountData rebuilds it from
            // the saved file.
            SemHelp.config_dic = null;
            SemHelp.GetLocationAccountData();
            Assert.Equal(3, SemHelp.config_dic.Count);

            // With no saved file, the fallback holds just BDConfig and QH360Config, and BDConfig
            // is empty.
            File.Delete(SemHelp.locationPath);
            SemHelp.GetLocationAccountData();
            Assert.Equal(new[] { "BDConfig", "QH360Config" }, SemHelp.config_dic.Keys);
            Assert.Empty((Dictionary<string, object>)SemHelp.config_dic["BDConfig"]);

            // Appending /missing to url makes the download fail. It must then return false and
            // leave config_dic as the very same object, neither cleared nor replaced.
            var before = SemHelp.config_dic;
            SemHelp.url += "/missing";
            Assert.False(SemHelp.CompletDownConfigFile());
            Assert.Same(before, SemHelp.config_dic);
        }

        [Fact]
        public void SEMDataReport_Baidu_SendsEventsWithTheKeysToken()
        {
            WriteSourceVid(new { orginUrl = OrginUrl });
            Channel.Run(DataServicesPlatform.SemBaidu, SendBaiduEvents);

            var posts = Posts("/baidu");
            // Three sends give three posts: both ClickDownButton calls and the payment.
            Assert.Equal(3, posts.Count);
            // Every post carries the token stored under key1, and the orginUrl from source.vid as
            // logidUrl.
            Assert.All(posts, p => Assert.Equal("BD-TOKEN", (string)p["token"]));
            Assert.All(posts, p => Assert.Equal(OrginUrl, (string)p["conversionTypes"][0]["logidUrl"]));
            // The flag on the second ClickDownButton call changes newType from 6 to 10. The
            // payment posts 27 and carries its amount as convertValue.
            Assert.Equal(new[] { 6, 10, 27 }, posts.Select(p => (int)p["conversionTypes"][0]["newType"]));
            Assert.Equal(100, (int)posts[2]["conversionTypes"][0]["convertValue"]);
        }

        private static void SendBaiduEvents()
        {
            // The config is downloaded first, so the token is in config_dic before any send.
            SemHelp.CompletDownConfigFile();
            SEMDataReport.SendDownloaderMsg(SemConvertType.ClickDownButton);
            SEMDataReport.SendDownloaderMsg(SemConvertType.ClickDownButton, true);
            SEMDataReport.SendNewUserPaymentMsg(100);
        }

        [Fact]
        public void SEMDataReport_Baidu_SendsNothingWithoutSourceVid()
        {
            Channel.Run(DataServicesPlatform.SemBaidu, SendWithoutSourceVid);
            Assert.Empty(Posts("/baidu"));
        }

        private static void SendWithoutSourceVid()
        {
            // The constructor left no source.vid, so the returned model has a null orginUrl, and
            // neither call may post.
            var model = SEMDataReport.SendDownloaderMsg(SemConvertType.ClickDownButton);
            Assert.Null(model.orginUrl);
            SEMDataReport.SendNewUserPaymentMsg(100);
        }

        [Fact]
        public void SEMDataReport_360_SendsSignedMappedEvents()
        {
            // qhclickid is expected to be copied into each event's data_detail.
            WriteSourceVid(new { orginUrl = OrginUrl, qhclickid = "CLICK1" });
            Channel.Run(DataServicesPlatform.SemQh360Waibao, Send360Events);

            // Only two of the three sends reach /qh, so Visit is not sent on this channel.
            var requests = _server.Requests.Where(r => r.Path == "/qh").ToList();
            Assert.Equal(2, requests.Count);
            Assert.All(requests, r => Assert.Equal("SIGN", r.Headers["App-Key"]));
            // App-Sign is the MD5 of the secret followed by the exact body text. Any difference
            // between the signed text and the sent body breaks the match.
            Assert.All(requests, r => Assert.Equal(SEMDataReport.GetMD5WithString("SECRET" + r.Body), r.Headers["App-Sign"]));
            var details = Posts("/qh").Select(p => p["data"]["data_detail"]).ToList();
            Assert.Equal("CLICK1", (string)details[0]["qhclickid"]);
            Assert.Equal("ROLE_CREAT", (string)details[0]["event"]);
            // ROLE_CREAT has no trans_id. The ORDER event carries the MD5 of the order number N1,
            // not N1 itself.
            Assert.Null(details[0]["trans_id"]);
            Assert.Equal("ORDER", (string)details[1]["event"]);
            Assert.Equal(SEMDataReport.GetMD5WithString("N1"), (string)details[1]["trans_id"]);

            // With the domain list now unmapped, the fetch fails, and the second run expects the
            // origin to count as contained anyway.
            SetEndpoints("config", "missing");
            Channel.Run(DataServicesPlatform.SemQh360Waibao, FailedDomainFetchCountsAsContained);
        }

        private static void Send360Events()
        {
            SemHelp.CompletDownConfigFile();
            Assert.Equal("SIGN", SemHelp.config_sign);
            // True because land.example, the host in OrginUrl, is on the downloaded domain list;
            // an empty URL or another host gives false.
            Assert.True(SemHelp.IsContainOrginUrl);
            SemHelp.SetIsContainOrginUrl("");
            Assert.False(SemHelp.IsContainOrginUrl);
            SemHelp.SetIsContainOrginUrl("https://other.example/");
            Assert.False(SemHelp.IsContainOrginUrl);

            SEMDataReport.SendDownloaderMsg(SemConvertType.CreatNewUser);
            SEMDataReport.SendDownloaderMsg(SemConvertType.OrderSucceeded, false, "N1");
            SEMDataReport.SendDownloaderMsg(SemConvertType.Visit);
        }

        private static void FailedDomainFetchCountsAsContained()
        {
            SemHelp.SetIsContainOrginUrl(OrginUrl);
            Assert.True(SemHelp.IsContainOrginUrl);
        }

        [Fact]
        public void SemDataGet_AddsClickFieldsAndSendsTheNewUserReport()
        {
            // Every click field is set so that each appears in a UserInfo line. keywordId is
            // expected under the name kid, and the setup name from DownExeName.txt in Configs
            // under downExexName.
            WriteSourceVid(new { orginUrl = OrginUrl, keywordId = "K", creativeid = "C", groupid = "G", planid = "P", qhclickid = "Q", pageVersion = "V" });
            File.WriteAllText(Path.Combine(s_configs, "DownExeName.txt"), "setup.exe");
            Channel.Run(DataServicesPlatform.SemBaidu, SemDataGetOnBaidu);

            // SemDataGet fetches the config itself, as the GET on /config shows.
            Assert.Contains(_server.Requests, r => r.Path == "/config" && r.Method == "GET");
            var posts = Posts("/baidu");
            // The four CreatNewUser posts are the first report plus three retries.
            Assert.Equal(4, posts.Count(p => (int)p["conversionTypes"][0]["newType"] == (int)SemConvertType.CreatNewUser));
            // The token check leaves out the first post only.
            Assert.All(posts.Skip(1), p => Assert.Equal("BD-TOKEN", (string)p["token"]));
        }

        private static void SemDataGetOnBaidu()
        {
            // The capture ends when SemDataGet returns, so the UserInfo lines must be printed
            // before then. The retries run during the sleep: 3500 ms covers three one-second gaps
            // (3000 ms) with 500 ms to spare.
            var output = CaptureConsole(() => SemHelp.SemDataGet(true, DataServicesPlatform.SemBaidu));
            // The three retries go one second apart, after the first report.
            System.Threading.Thread.Sleep(3500);
            // AddUserInfoKeyValue prints "UserInfo key=value", so each pair is searched for as
            // that substring.
            foreach (var field in new[] { "kid=K", "downExexName=setup.exe", "creativeid=C", "groupid=G", "planid=P", "qhclickid=Q", "pageVersion=V" })
            {
                Assert.Contains("UserInfo " + field, output);
            }
        }
    }
}
