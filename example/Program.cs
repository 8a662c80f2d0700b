using System;
using Torlavex.Models.App;
using TorlaVex.AnalysisReport;
using TorlaVex.Common.Enums;
using TorlaVex.Config;

namespace TorlaVex.Example
{
    /// <summary>
    /// Uses the libraries as the program does at its start.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // The channel is set before AccountConfig is first read, and so before any method that
            // reads it is compiled: AccountConfig's fields may be initialised as such a method is.
            AppConfig.Group = (int)DataServicesPlatform.B360;
            Run();
        }

        private static void Run()
        {
            AnalysisReportHelper.Init(AccountConfig.PackageName, "1.0.0", AccountConfig.PackageChannel,
                AppConfigManager.GetInstallTime(), AppConfigManager.GetUpdateTime(), false);

            SettingConfig.OpenCajTimes++;
            Console.WriteLine($"Channel {AccountConfig.PackageChannel}, CAJ files opened: {SettingConfig.OpenCajTimes}");

            AnalysisReportHelper.Report_AddFile("HomePage", "Success", "caj");
        }
    }
}
