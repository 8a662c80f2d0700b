/*
 * Stores values per key as files under the per-user application data folder. Each file holds JSON
 * encrypted with the application's key through the AES helper from ConfigManager. All three
 * methods swallow every exception: Set fails silently, GetOrDefault falls back to the default, and
 * Has reports false.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace TorlaVex.Config.Helpers.Impls
{
    public class DataHelper : IDataHelper
    {
        public string Directory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AccountConfig.PackageName, "temp_datas");

        public void Set<T>(string key, T value)
        {
            try
            {
                System.IO.Directory.CreateDirectory(Directory);
                // The key is used directly as the file name, so it must be valid as one, and Set
                // overwrites any earlier value stored under it.
                var file = Path.Combine(Directory, key);

                var json = JsonConvert.SerializeObject(value);
                var text = ConfigRelated.ConfigManager.CreateAesHelper().Encrypt(json, AppEnv.Current.EncryptKey);

                File.WriteAllText(file, text);
            }
            catch
            {

            }
        }

        public T GetOrDefault<T>(string key, T defaultValue)
        {
            try
            {
                System.IO.Directory.CreateDirectory(Directory);
                var file = Path.Combine(Directory, key);

                var text = File.ReadAllText(file);
                var json = ConfigRelated.ConfigManager.CreateAesHelper().Decrypt(text, AppEnv.Current.EncryptKey);

                var value = JsonConvert.DeserializeObject<T>(json);
                // For a reference or nullable T, a stored JSON null yields defaultValue, just as a
                // missing file, wrong key or type mismatch caught below does.
                if (value is null)
                {
                    value = defaultValue;
                }
                return value;
            }
            catch
            {
                return defaultValue;
            }
        }
        public bool Has(string key)
        {
            try
            {
                System.IO.Directory.CreateDirectory(Directory);
                var file = Path.Combine(Directory, key);

                var text = File.ReadAllText(file);
                // Has only shows that the file decrypts and does not deserialize it, so it can
                // return true where GetOrDefault still returns the default.
                ConfigRelated.ConfigManager.CreateAesHelper().Decrypt(text, AppEnv.Current.EncryptKey);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
