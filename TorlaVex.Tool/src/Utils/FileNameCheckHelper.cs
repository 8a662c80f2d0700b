using System.IO;

namespace TorlaVex.Tool.Utils
{
    public class FileNameCheckHelper
    {
        /// <summary>
        /// The path as given when no file stands there, else the same path with the first number
        /// that no file holds added before its extension, e.g. "a.txt" becomes "a (1).txt".
        /// A folder standing on the path is taken as the one wanted.
        /// </summary>
        public static string GetNewPathForDupes(string path)
        {
            var directory = Path.GetDirectoryName(path);
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            var newPath = path;
            for (var i = 1; File.Exists(newPath); i++)
            {
                newPath = Path.Combine(directory, $"{name} ({i}){extension}");
            }
            return newPath;
        }
    }
}
