/*
 * Checks the configuration library's helpers through their real side effects: files in a per-test
 * temporary folder, the current user's registry, environment variables, child processes, and HTTP
 * served by a LoopbackServer. The helpers come from ConfigManager and its HelperFactory. The Get
 * calls tested return one shared instance, while the Create calls build a new one each time.
 * Parallel runs are switched off for the assembly because these tests change process-wide state
 * that concurrent tests would see: environment variables, the thread culture, Console.Out and
 * static settings. Each test gets its own class instance, and with it its own _dir, which is
 * deleted with its contents afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using TorlaVex.Common.Enums;
using TorlaVex.Config;
using TorlaVex.Config.ConfigRelated;
using TorlaVex.Config.Exceptions;
using TorlaVex.Config.Helpers;
using TorlaVex.Config.Helpers.Impls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorlaVex.Tests
{
    /// <summary>
    /// Carries no default implementation, so the factory can only produce one after RegisterHelper
    /// maps it to RegisteredHelper.
    /// </summary>
    public interface INoDefaultHelper : IHelper
    {
    }

    public class RegisteredHelper : INoDefaultHelper
    {
    }

    public interface ISlowHelper : IHelper
    {
    }

    public class SlowHelper : ISlowHelper
    {
        /// <summary>
        /// The 100 ms constructor widens the window in which four threads call Get at once. A
        /// factory that built instances outside a lock would then likely hand out more than one,
        /// while the test expects exactly one.
        /// </summary>
        public SlowHelper() => Thread.Sleep(100);
    }

    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the folders of different tests apart.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "torlavex-" + Guid.NewGuid().ToString("N"));

        public ConfigTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void AppEnv_ReadsPrefixedVariables()
        {
            // GetEnvVal adds the NP_APP_ prefix to the name, so ENVIRONMENT reads this variable,
            // and a blank name gives the empty string.
            Environment.SetEnvironmentVariable("NP_APP_ENVIRONMENT", "development");
            try
            {
                Assert.Equal("development", AppEnv.Current.GetEnvVal("ENVIRONMENT"));
                Assert.True(AppEnv.Current.IsDevelopment);
                Assert.False(AppEnv.Current.IsEnv("PRODUCTION"));
                Assert.Equal("", AppEnv.Current.GetEnvVal(" "));
            }
            finally
            {
                // Cleared in finally so that a failing assertion does not leave development mode
                // set for later tests. The check after it shows that AppEnv.Current reads the
                // variable's current value rather than keeping the first one.
                Environment.SetEnvironmentVariable("NP_APP_ENVIRONMENT", null);
            }
            Assert.False(AppEnv.Current.IsDevelopment);
        }

        [Fact]
        public void HelperFactory_GivesDefaultsAndRegisteredImplementations()
        {
            Assert.IsType<FileHelper>(ConfigManager.GetFileHelper());
            // GetFlagHelper hands back one shared instance, while CreateAesHelper builds a new one
            // on each call.
            Assert.Same(ConfigManager.GetFlagHelper(), ConfigManager.GetFlagHelper());
            Assert.NotSame(ConfigManager.CreateAesHelper(), ConfigManager.CreateAesHelper());

            // Before registration, the interface has neither a default implementation attribute
            // nor a factory entry, so every route to an instance fails, each in its own way.
            Assert.Throws<AttributeNotFoundException>(() => ConfigManager.CreateDefaultImplement<INoDefaultHelper>());
            Assert.False(ConfigManager.TryCreateDefaultImplement<INoDefaultHelper>(out var none));
            Assert.Null(none);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => ConfigManager.HelperFactory.Get<INoDefaultHelper>());

            // Registration fills the factory entry: Create then gives the registered type, and Get
            // keeps returning the same instance.
            ConfigManager.RegisterHelper<INoDefaultHelper, RegisteredHelper>();
            Assert.IsType<RegisteredHelper>(ConfigManager.HelperFactory.Create<INoDefaultHelper>());
            Assert.Same(ConfigManager.HelperFactory.Get<INoDefaultHelper>(), ConfigManager.HelperFactory.Get<INoDefaultHelper>());

            ConfigManager.RegisterHelper<ISlowHelper, SlowHelper>();
            var helpers = new System.Collections.Concurrent.ConcurrentBag<ISlowHelper>();
            var threads = Enumerable.Range(0, 4).Select(_ => new Thread(() => helpers.Add(ConfigManager.HelperFactory.Get<ISlowHelper>()))).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            Assert.Single(helpers.Distinct());
        }

        [Fact]
        public void AesHelper_RoundTripsWithAndWithoutKeyAndIV()
        {
            var aes = ConfigManager.CreateAesHelper();
            // Each overload must round-trip with its matching Decrypt. The overloads are never
            // mixed, so a value encrypted with a key and IV is only expected back through the
            // key-and-IV Decrypt.
            Assert.Equal("text", aes.Decrypt(aes.Encrypt("text", "key", "iv"), "key", "iv"));
            Assert.Equal("text", aes.Decrypt(aes.Encrypt("text", "key"), "key"));
            Assert.Equal("text", aes.Decrypt(aes.Encrypt("text")));
            Assert.Equal(new byte[] { 1, 2, 3 }, aes.Decrypt(aes.Encrypt(new byte[] { 1, 2, 3 })));

            var ecb = ConfigManager.CreateAesHelper();
            // ECB uses no IV, yet the IV argument must still be accepted and the text still come
            // back.
            ecb.Mode = CipherMode.ECB;
            Assert.Equal("Hello", ecb.Decrypt(ecb.Encrypt("Hello", "key", "iv"), "key", "iv"));

            var encrypted = aes.Encrypt("text", "key");
            // A wrong key can end either in a padding failure, thrown as CryptographicException,
            // or in garbage text; both pass as long as "text" is not returned.
            string decrypted;
            try
            {
                decrypted = aes.Decrypt(encrypted, "other key");
            }
            catch (CryptographicException)
            {
                decrypted = null;
            }
            Assert.NotEqual("text", decrypted);
        }

        [Fact]
        public void DataHelper_StoredValue_IsReadBack()
        {
            var data = ConfigManager.GetDataHelper();
            // A stored int reads back typed, and a name that was never set gives the supplied
            // fallback.
            data.Set("TestValue", 42);
            Assert.Equal(42, data.GetOrDefault<int>("TestValue"));
            Assert.True(data.Has("TestValue"));

            Assert.False(data.Has("MissingValue"));
            Assert.Equal("fallback", data.GetOrDefault("MissingValue", "fallback"));
        }

        [Fact]
        public void SettingConfig_ReadsBackTokensCountersAndFlags()
        {
            // Setting either token also stamps its creation time, which must parse as a DateTime
            // within the last minute.
            SettingConfig.CajToken = "caj";
            SettingConfig.BdTranslateToken = "baidu";
            SettingConfig.OpenCajTimes = 3;
            SettingConfig.CopyViewNotRemind = true;

            Assert.Equal("caj", SettingConfig.CajToken);
            Assert.Equal("baidu", SettingConfig.BdTranslateToken);
            Assert.True(DateTime.Parse(SettingConfig.CajTokenCreatTime) > DateTime.Now.AddMinutes(-1));
            Assert.True(DateTime.Parse(SettingConfig.BdTranslateTokenCreatTime) > DateTime.Now.AddMinutes(-1));
            Assert.Equal(3, SettingConfig.OpenCajTimes);
            Assert.True(SettingConfig.CopyViewNotRemind);
        }

        [Fact]
        public void FileAssociations_AreStoredAndRegistered()
        {
            foreach (var ext in new[] { ".caj", ".ofd", ".pdf" })
            {
                // Removes keys from earlier runs; passing false means a missing key is not an
                // error. The assertions then see only this test's writes.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + ext, false);
            }

            // CAJ is expected to become the default program, OFD only gains an OpenWithProgids
            // entry, and false for PDF must write nothing.
            SettingConfig.SetCajAssociation = true;
            SettingConfig.SetOfdAssociation = true;
            SettingConfig.SetPdfAssociation = false;

            Assert.True(SettingConfig.SetCajAssociation);
            Assert.False(SettingConfig.SetPdfAssociation);
            using (var caj = Registry.CurrentUser.OpenSubKey(@"Software\Classes\.caj"))
            {
                // The default value is the ProgID, which is the entry program's file name plus the
                // extension. So it ends with ".caj", and it must also appear in OpenWithProgids
                // with an open command.
                var progId = (string)caj.GetValue("");
                Assert.EndsWith(".caj", progId);
                Assert.Contains(progId, caj.OpenSubKey("OpenWithProgids").GetValueNames());
                Assert.NotNull(Registry.CurrentUser.OpenSubKey($@"Software\Classes\{progId}\shell\open\command").GetValue(""));
            }
            using (var ofd = Registry.CurrentUser.OpenSubKey(@"Software\Classes\.ofd"))
            {
                Assert.Null(ofd.GetValue(""));
                Assert.Single(ofd.OpenSubKey("OpenWithProgids").GetValueNames());
            }
            // The .pdf key must not exist. Regist creates OpenWithProgids under the extension even
            // when setDefault is false, so a false setting must not reach Regist at all.
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Classes\.pdf"));
        }

        [Fact]
        public void FlagHelper_SetsHasAndRemovesFlags()
        {
            var flags = ConfigManager.GetFlagHelper();
            Assert.True(flags.SetFlag("TestFlag"));
            Assert.True(flags.HasFlag("TestFlag"));
            Assert.True(flags.RemoveFlag("TestFlag"));
            Assert.False(flags.HasFlag("TestFlag"));

            // A file named like a flag but holding other content does not count, so HasFlag checks
            // what the file holds, not only that it exists.
            File.WriteAllText(Path.Combine(flags.FlagDirectory, "OtherFlag"), "other content");
            Assert.False(flags.HasFlag("OtherFlag"));
        }

        [Fact]
        public void FileHelper_ListsDeletesAndFormatsSizes()
        {
            var files = ConfigManager.GetFileHelper();
            File.WriteAllText(Path.Combine(_dir, "a.txt"), "a");
            Directory.CreateDirectory(Path.Combine(_dir, "z"));
            // Folders come before files: "z" is listed ahead of "a.txt" even though it sorts later
            // alphabetically.
            Assert.Equal(new[] { "z", "a.txt" }, files.GetFileSystemInfos(_dir).Select(i => i.Name));

            Assert.True(files.TryDeleteFile(Path.Combine(_dir, "a.txt")));
            Assert.False(File.Exists(Path.Combine(_dir, "a.txt")));
            // A folder path is not a file, so TryDeleteFile gives false for it.
            Assert.False(files.TryDeleteFile(Path.Combine(_dir, "z")));

            // Units step by 1024: 3 MB is 3 × 1024 × 1024 = 3,145,728 bytes, and 1536 bytes is
            // 1536 / 1024 = 1.5 KB.
            Assert.Equal(3 * 1024 * 1024, files.ChangeFileSizeUnit(3, FileSizeUnit.MB, FileSizeUnit.Bytes));
            Assert.Equal(1.5, files.ChangeFileSizeUnitAuto(1536, FileSizeUnit.Bytes, out var unit));
            Assert.Equal(FileSizeUnit.KB, unit);
            // 0.5 is below 1024, so it stays in bytes.
            Assert.Equal(0.5, files.ChangeFileSizeUnitAuto(0.5, FileSizeUnit.Bytes, out unit));
            Assert.Equal(FileSizeUnit.Bytes, unit);
            // Strings keep two decimals. 2048 MB / 1024 = 2 GB prints "2.00GB", and 1,572,864
            // bytes scales automatically to 1.5 MB, printed "1.50MB".
            Assert.Equal("2.00GB", files.FileSizeToString(2048, FileSizeUnit.MB, FileSizeUnit.GB));
            Assert.Equal("1.50MB", files.FileSizeToStringAuto(1.5 * 1024 * 1024));
        }

        [Fact]
        public async Task ExecuteHelper_RunsAndReadsExitCodeAndOutput()
        {
            var execute = ConfigManager.GetExecuteHelper();
            var marker = Path.Combine(_dir, "ran");
            // touch and sh are started by name, so they must be found on PATH.
            execute.Run("touch", marker);
            Assert.True(File.Exists(marker));

            Assert.Equal(3, execute.RunAndGetExitCode("sh", "-c \"exit 3\""));
            // The output is standard output when it has text and falls back to standard error when
            // it is empty; the trailing newline is kept.
            Assert.Equal("out\n", execute.RunAndGetOutput("sh", "-c \"echo out; echo err >&2\""));
            Assert.Equal("err\n", execute.RunAndGetOutput("sh", "-c \"echo err >&2\""));
            // 100,000 bytes on each stream is more than a pipe usually buffers. A helper that read
            // one stream to its end before the other, or waited for exit before reading, would
            // hang; racing a ten-second delay turns such a hang into a failure.
            var large = Task.Run(() => execute.RunAndGetOutput("sh", "-c \"yes e | head -c 100000 >&2; yes o | head -c 100000\""));
            Assert.Same(large, await Task.WhenAny(large, Task.Delay(10000)));
            Assert.Equal(100000, (await large).Length);
            // The exit-code path must also drain the output, or the child blocks on writing and
            // never exits.
            var largeExit = Task.Run(() => execute.RunAndGetExitCode("sh", "-c \"yes | head -c 100000; exit 4\""));
            Assert.Same(largeExit, await Task.WhenAny(largeExit, Task.Delay(10000)));
            Assert.Equal(4, await largeExit);
            Assert.Throws<ArgumentException>(() => execute.Run(" ", ""));
        }

        [Fact]
        public async Task FileDownloadHelper_DownloadsWithStatesInOrder()
        {
            using (var server = new LoopbackServer())
            {
                server.Map("/file", "file content");
                var download = ConfigManager.CreateFileDownloadHelper();
                var states = new System.Collections.Generic.List<FileDownloadState>();
                download.FileDownloadStateChanged += (s, e) => states.Add(e.State);
                // The sub folder does not exist yet, so Start has to create it.
                var path = Path.Combine(_dir, "sub", "file.txt");

                await download.Start(server.Url + "file", path);

                Assert.Equal("Starting,Downloading,Completed", string.Join(",", states));
                Assert.Equal("file content", File.ReadAllText(path));

                // Stop after completion leaves the state at Completed rather than Stopped.
                download.Stop();
                Assert.Equal(FileDownloadState.Completed, download.State);

                var next = Path.Combine(_dir, "next.txt");
                Task restarted = null;
                // Starting a second download from inside the Completed handler must work. The null
                // check keeps the handler from starting a third download when the second one also
                // raises Completed.
                download.FileDownloadStateChanged += (s, e) =>
                {
                    if (e.State == FileDownloadState.Completed && restarted == null)
                    {
                        restarted = download.Start(server.Url + "file", next);
                    }
                };
                await download.Start(server.Url + "file", path);
                // Awaiting the first Start is not enough, because the second download runs as its
                // own task.
                await restarted;
                Assert.Equal(FileDownloadState.Completed, download.State);
                Assert.Equal("file content", File.ReadAllText(next));
            }
        }

        [Fact]
        public async Task FileDownloadHelper_EndsInErrorOrStopped()
        {
            using (var server = new LoopbackServer())
            {
                var release = new ManualResetEventSlim();
                // Promises 1000 bytes, sends 10, then holds the connection until released or until
                // ten seconds pass, and aborts. This keeps the client in Downloading.
                server.Map("/slow", c =>
                {
                    c.Response.ContentLength64 = 1000;
                    c.Response.OutputStream.Write(new byte[10], 0, 10);
                    c.Response.OutputStream.Flush();
                    release.Wait(10000);
                    c.Response.Abort();
                });

                var failed = ConfigManager.CreateFileDownloadHelper();
                // An unmapped path ends in Error with LastError set, and the awaited Start still
                // completes without throwing.
                await failed.Start(server.Url + "missing", Path.Combine(_dir, "missing"));
                Assert.Equal(FileDownloadState.Error, failed.State);
                Assert.NotNull(failed.LastError);

                var stopped = ConfigManager.CreateFileDownloadHelper();
                var task = stopped.Start(server.Url + "slow", Path.Combine(_dir, "slow"));
                // Waits until the download reports Downloading; the IsCompleted check ends the
                // wait if the download fails first.
                while (stopped.State != FileDownloadState.Downloading && !task.IsCompleted)
                {
                    await Task.Delay(10);
                }
                // Stop comes before the server is released and aborts, so the state must read
                // Stopped, not Error, even though the connection then breaks.
                stopped.Stop();
                release.Set();
                await task;
                Assert.Equal(FileDownloadState.Stopped, stopped.State);
            }

            // Settings reject a blank URL, an empty path and a third argument of 0 at
            // construction.
            Assert.Throws<ArgumentException>(() => new FileDownloadSettings(" ", "path"));
            Assert.Throws<ArgumentException>(() => new FileDownloadSettings("url", ""));
            Assert.Throws<ArgumentException>(() => new FileDownloadSettings("url", "path", 0));
        }

        [Fact]
        public void UserConfigureHelper_ReadsBackWhatIsSet()
        {
            // Writes and reads under ApplicationConfig.UserRegPath; a name never written reads as
            // null.
            UserConfigureHelper.SetRegistryKey(ApplicationConfig.UserRegPath, "TestKey", "value");
            Assert.Equal("value", UserConfigureHelper.GetRegistryKeyValue(ApplicationConfig.UserRegPath, "TestKey"));
            Assert.Null(UserConfigureHelper.GetRegistryKeyValue(ApplicationConfig.UserRegPath, "MissingKey"));
        }

        [Fact]
        public void AppConfigManager_UpdateTimeIsNeverBeforeInstallTime()
        {
            // The install time is the creation time of the folder the program runs from, given as
            // Unix milliseconds, and the update time may not come before it.
            Assert.Equal(Directory.GetCreationTime(AppDomain.CurrentDomain.BaseDirectory), AppConfigManager.GetInstallDateTime());
            Assert.True(AppConfigManager.GetUpdateTime() >= AppConfigManager.GetInstallTime());
            Assert.Equal(new DateTimeOffset(AppConfigManager.GetInstallDateTime()).ToUnixTimeMilliseconds(), AppConfigManager.GetInstallTime());
        }

        [Fact]
        public void AccountConfig_PathsAndDefaultChannel()
        {
            // With channel 0 the icon is the plain icon.ico, and SampleFilePath must point at an
            // existing empty file.
            Assert.Equal("windows.torlavex.CajReader", AccountConfig.PackageName);
            Assert.EndsWith(AccountConfig.PackageName, AccountConfig.AppDataPath);
            Assert.True(Directory.Exists(AccountConfig.TranslatePath));
            Assert.Equal(0, new FileInfo(AccountConfig.SampleFilePath).Length);
            Assert.Equal((DataServicesPlatform)0, AccountConfig.PackageChannel);
            Assert.Equal("/CamoryPDF;component/icon.ico", AccountConfig.AppIcon);
        }

        [Fact]
        public void AccountConfig_TakesTheChannelFromAppConfigGroup()
        {
            // Under BZ the icon name carries the channel, caj_BZ.ico.
            Channel.Run(DataServicesPlatform.BZ, AssertBZChannel);
        }

        private static void AssertBZChannel()
        {
            Assert.Equal(DataServicesPlatform.BZ, AccountConfig.PackageChannel);
            Assert.Equal("/CamoryPDF;component/caj_BZ.ico", AccountConfig.AppIcon);
        }

        [Fact]
        public void LanguageHelper_ReadsCultureAndLanguageCode()
        {
            // The culture is restored in finally so that other tests keep theirs.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Assert.Equal("fr-FR", LanguageHelper.Getlanguage);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // "zh-CN" gives "zh", and null falls back to "en".
            Assert.Equal("zh", LanguageHelper.GetLanguage("zh-CN"));
            Assert.Equal("en", LanguageHelper.GetLanguage(null));
        }

        [Fact]
        public void ShellHelpers_RefuseBlankInputBeforeTheShell()
        {
            var shortcuts = ConfigManager.GetShortcutHelper();
            // Blank names and blank targets are refused with ArgumentException. TryCreate reports
            // false instead of throwing when only ShortcutPath is set.
            Assert.Throws<ArgumentException>(() => shortcuts.CreateToDesktop(" ", "/bin/true"));
            Assert.Throws<ArgumentException>(() => shortcuts.CreateToDesktop("name", ""));
            Assert.False(shortcuts.TryCreate(new ShortcutInfo { ShortcutPath = "a.lnk" }));

            var icons = (SystemIconHelper)ConfigManager.GetSystemIconHelper();
            // A failed lookup, whether for an empty path or for drive '1', returns null and sets
            // the out index to the class's error constant.
            Assert.Null(icons.GetFileIcon("", true, out var fileIndex));
            Assert.Equal(SystemIconHelper.ErrorFileIndex, fileIndex);
            Assert.Null(icons.GetDriverIcon('1', true, out var driverIndex));
            Assert.Equal(SystemIconHelper.ErrorDriverIndex, driverIndex);
        }
    }
}
