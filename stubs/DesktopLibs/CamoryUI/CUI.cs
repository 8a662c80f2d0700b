// Stand-in for the UI library's language lookup (CamoryUI), which is not available here.
// WPF does not run under Mono, so this is followed through the code and not run.
namespace CamoryUI
{
    public static class CUI
    {
        /// <summary>
        /// The string that the running WPF application's resources hold under the key, the merged
        /// language dictionaries among them.
        /// </summary>
        public static string GetLang(string key)
        {
            return System.Windows.Application.Current?.TryFindResource(key) as string;
        }
    }
}
