// Stands in for UnityStandaloneFileBrowser (SFB.StandaloneFileBrowser, SFB.ExtensionFilter): plain stand-in, see README.
namespace SFB
{
    /// <summary>
    /// A file type choice of a dialog: a label and its extensions.
    /// </summary>
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    /// <summary>
    /// File dialogs without a desktop: each dialog answers with the path that the host or a test
    /// set beforehand, once, or as cancelled when none was set.
    /// </summary>
    public static class StandaloneFileBrowser
    {
        private static string nextPath;

        /// <summary>
        /// Sets what the next dialog answers; null or empty makes it answer as cancelled.
        /// </summary>
        public static void SetNextPath(string path)
        {
            nextPath = path;
        }

        /// <summary>
        /// Returns the chosen file, or an empty array when cancelled.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            string path = Take();
            return path.Length > 0 ? new[] { path } : new string[0];
        }

        /// <summary>
        /// Returns the chosen file, or "" when cancelled.
        /// </summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return Take();
        }

        /// <summary>
        /// Returns the chosen file, or "" when cancelled.
        /// </summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            return Take();
        }

        private static string Take()
        {
            string path = nextPath ?? string.Empty;
            nextPath = null;
            return path;
        }
    }
}
