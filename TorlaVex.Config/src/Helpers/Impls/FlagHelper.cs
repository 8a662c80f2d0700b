/*
 * Keeps named flags as files under the per-user application data folder, each file containing its
 * own name. Every method creates the folder first and reports any exception as false.
 */
using System;
using System.IO;

namespace TorlaVex.Config.Helpers.Impls
{
    public class FlagHelper : IFlagHelper
    {
        public string FlagDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AccountConfig.PackageName, "flags");

        public bool SetFlag(string name)
        {
            try
            {
                System.IO.Directory.CreateDirectory(FlagDirectory);
                var file = Path.Combine(FlagDirectory, name);

                // HasFlag checks this content, so a file with the right name but other text does
                // not count as set.
                File.WriteAllText(file, name);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool RemoveFlag(string name)
        {
            try
            {
                System.IO.Directory.CreateDirectory(FlagDirectory);
                var file = Path.Combine(FlagDirectory, name);

                // A missing flag file does not make File.Delete throw, so removing an unset flag
                // still returns true.
                File.Delete(file);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool HasFlag(string name)
        {
            try
            {
                System.IO.Directory.CreateDirectory(FlagDirectory);
                var file = Path.Combine(FlagDirectory, name);

                if (File.Exists(file))
                {
                    var text = File.ReadAllText(file);
                    // string.Equals here is an ordinal, case-sensitive comparison.
                    return string.Equals(text, name);
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
