using Microsoft.Win32;
using System.Windows;

namespace TorlaVex.Config
{
    /// <summary>
    /// 用户配置读写
    /// </summary>
    public class UserConfigureHelper
    {
        /// <summary>
        /// 写入值
        /// </summary>
        /// <param name="path">子路径</param>
        /// <param name="keyName">键名</param>
        /// <param name="keyValue">键值</param>
        public static void SetRegistryKey(string path, string keyName, object keyValue)
        {
            // The path must start with a root such as HKEY_CURRENT_USER; missing subkeys are
            // created by Registry.SetValue.
            Registry.SetValue(path, keyName, keyValue);
        }


        /// <summary>
        /// 用户注册表数据获取
        /// </summary>
        /// <param name="path">子路径</param>
        /// <param name="keyName">键名</param>
        /// <returns></returns>
        public static object GetRegistryKeyValue(string path, string keyName)
        {
            // Returns null when the value is absent; a missing key also gives null.
            return Registry.GetValue(path, keyName, null);
        }
    }
}
