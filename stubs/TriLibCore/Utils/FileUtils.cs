// Stands in for TriLib's model loader (TriLibCore.Utils.FileUtils): plain stand-in, see README.
using System.IO;

namespace TriLibCore.Utils
{
    /// <summary>File name helpers that also take URLs.</summary>
    public static class FileUtils
    {
        /// <summary>The extension without the dot ("fbx"), ignoring any "?query" or "#fragment".</summary>
        public static string GetFileExtension(string path, bool toLowerInvariant = true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0)
            {
                path = path.Substring(0, cut);
            }
            int slash = path.LastIndexOfAny(new[] { '/', '\\' });
            int dot = path.LastIndexOf('.');
            if (dot <= slash)
            {
                return null;
            }
            string extension = path.Substring(dot + 1);
            return toLowerInvariant ? extension.ToLowerInvariant() : extension;
        }

        /// <summary>The folder of a local file, or null for a URL or a bare name.</summary>
        public static string GetFileDirectory(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("://") || !Path.IsPathRooted(path))
            {
                return null;
            }
            return Path.GetDirectoryName(path);
        }
    }
}
