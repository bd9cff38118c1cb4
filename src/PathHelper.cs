using System;
using System.IO;

namespace Scaffold
{
    /// <summary>
    /// Helpers for file paths.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Makes a path under the current directory (the project folder in the editor) relative to
        /// it, with forward slashes. Other paths keep their full form; null stays null.
        /// </summary>
        public static string FullPathToRelativePath(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return fullPath;
            }

            var root = Directory.GetCurrentDirectory().Replace('\\', '/').TrimEnd('/') + "/";
            var path = fullPath.Replace('\\', '/');
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? path.Substring(root.Length) : path;
        }
    }
}
