using System.IO;

namespace TorlaVex.Tool.Utils
{
    public class FileNameCheckHelper
    {
        /// <summary>
        /// The path as given when no file or folder stands there, else the same path with the first
        /// free number added before its extension, e.g. "a.txt" becomes "a (1).txt".
        /// </summary>
        public static string GetNewPathForDupes(string path)
        {
            var directory = Path.GetDirectoryName(path);
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            var newPath = path;
            for (var i = 1; File.Exists(newPath) || Directory.Exists(newPath); i++)
            {
                newPath = Path.Combine(directory, $"{name} ({i}){extension}");
            }
            return newPath;
        }
    }
}
