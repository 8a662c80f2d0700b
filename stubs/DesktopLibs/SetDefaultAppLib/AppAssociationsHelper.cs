// Stand-in for the file association library (SetDefaultAppLib), which is not available here.
// Regist writes the association to the registry (Mono keeps a registry of its own);
// UpdateExplorerCache would ask the Windows shell to refresh and does nothing here.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace SetDefaultAppLib
{
    public enum FlieType
    {
        CAJ,
        OFD,
        PDF,
    }

    public class FileExtInfo
    {
        public FlieType FlieType { get; set; }

        /// <summary>The extension with its dot, such as ".caj".</summary>
        public string Extension { get; set; }
    }

    public class AppAssociationsHelper
    {
        public static AppAssociationsHelper Instance { get; } = new AppAssociationsHelper();

        public List<FileExtInfo> FileExtInfos { get; } = new List<FileExtInfo>
        {
            new FileExtInfo { FlieType = FlieType.CAJ, Extension = ".caj" },
            new FileExtInfo { FlieType = FlieType.OFD, Extension = ".ofd" },
            new FileExtInfo { FlieType = FlieType.PDF, Extension = ".pdf" },
        };

        /// <summary>
        /// Registers the running program for the entry's extension under HKEY_CURRENT_USER\Software\Classes:
        /// always in the extension's OpenWithProgids, and as its default program when setDefault is true.
        /// </summary>
        public void Regist(FileExtInfo info, bool setDefault)
        {
            var exePath = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            var progId = Path.GetFileNameWithoutExtension(exePath) + info.Extension;
            using (var classes = Registry.CurrentUser.CreateSubKey(@"Software\Classes"))
            {
                using (var command = classes.CreateSubKey(progId + @"\shell\open\command"))
                {
                    command.SetValue("", $"\"{exePath}\" \"%1\"");
                }
                using (var openWith = classes.CreateSubKey(info.Extension + @"\OpenWithProgids"))
                {
                    openWith.SetValue(progId, "");
                }
                if (setDefault)
                {
                    using (var ext = classes.CreateSubKey(info.Extension))
                    {
                        ext.SetValue("", progId);
                    }
                }
            }
        }

        public void UpdateExplorerCache()
        {
        }
    }
}
