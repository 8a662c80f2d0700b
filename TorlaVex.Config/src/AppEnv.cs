/*
 * Exposes one lazily created, thread-safe AppEnv through Current and reads process environment
 * variables whose names carry EnvKeyPrefix and an underscore. IsDevelopment reads the prefixed
 * ENVIRONMENT variable and compares it with DEVELOPMENT.
 */
using System;

namespace TorlaVex.Config
{
    /// <summary>
    /// App环境
    /// </summary>
    public class AppEnv
    {
        #region 单例
        /// <summary>
        /// 当前系统环境
        /// </summary>
        public static AppEnv Current => _instance.Value;

        /// <summary>
        /// 所有配置数据对象
        /// </summary>
        private static readonly Lazy<AppEnv> _instance = new Lazy<AppEnv>(() => new AppEnv(), true);
        #endregion 单例

        #region 环境变量Key & 值

        /// <summary>
        /// 环境变量Key：系统环境
        /// </summary>
        public const string EnvironmentNameKey = "ENVIRONMENT";

        /// <summary>
        /// 系统变量:开发环境值
        /// </summary>
        public const string DevelopmentEnvironmentName = "DEVELOPMENT";

        #endregion 环境变量Key & 值

        #region 辅助方法

        /// <summary>
        /// 校验EnvKey是否存在
        /// </summary>
        /// <param name="envKey"></param>
        /// <returns></returns>
        private string CheckEnvKey(string envKey)
        {
            // A blank key throws here, but GetEnvVal catches the exception and returns an empty
            // string.
            if (string.IsNullOrWhiteSpace(envKey))
            {
                throw new ArgumentException(nameof(envKey));
            }

            if (string.IsNullOrWhiteSpace(EnvKeyPrefix))
            {
                return envKey;
            }
            else
            {
                // With the default prefix, ENVIRONMENT becomes NP_APP_ENVIRONMENT. The prefix is
                // read on each call, so changing it affects all later lookups.
                return EnvKeyPrefix + "_" + envKey;
            }
        }

        /// <summary>
        ///获得环境变量的值
        /// </summary>
        /// <param name="envKey"></param>
        /// <returns></returns>
        public string GetEnvVal(string envKey)
        {
            try
            {
                envKey = CheckEnvKey(envKey);
                // An unset variable yields an empty string, never null.
                return Environment.GetEnvironmentVariable(envKey) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        public bool IsEnv(string envName)
        {
            var currentEnvName = GetEnvVal(EnvironmentNameKey);
            // The comparison ignores case, so development matches DEVELOPMENT; an unset variable
            // gives an empty string and returns false.
            return string.Equals(currentEnvName, envName, StringComparison.OrdinalIgnoreCase);
        }
        public bool IsDevelopment => IsEnv(DevelopmentEnvironmentName);

        public string EncryptKey { get; set; } = "<ENCRYPT_KEY>";

        public string EnvKeyPrefix { get; set; } = "NP_APP";
        #endregion 辅助方法
    }
}
