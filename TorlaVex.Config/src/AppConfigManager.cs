/*
 * Derives install and update timestamps from file creation times: install is the application base
 * directory's creation time, and update is the later of that and the executable's creation time,
 * also exposed as Unix milliseconds.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace TorlaVex.Config
{
    /// <summary>
    /// 应用程序配置管理器
    /// </summary>
    public static class AppConfigManager
    {
        public static long GetInstallTime() => new DateTimeOffset(GetInstallDateTime()).ToUnixTimeMilliseconds();
        public static long GetUpdateTime() => new DateTimeOffset(GetUpdateDateTime()).ToUnixTimeMilliseconds();

        public static DateTime GetInstallDateTime() => Directory.GetCreationTime(AppDomain.CurrentDomain.BaseDirectory);
        public static DateTime GetUpdateDateTime()
        {
            var exePath = Application.ExecutablePath;
            var creationTime = File.GetCreationTime(exePath);
            
            // Taking the later value keeps the update time from ever being earlier than the
            // install time.
            if (GetInstallDateTime() > creationTime)
                return GetInstallDateTime();
            
            return creationTime;
        }
    }
}
