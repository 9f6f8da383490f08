/*
 * Builds the Downloads path by joining "Downloads" to the user profile directory, without checking
 * that the folder exists.
 */
using System;
using System.IO;

namespace ER8x5_Converter
{
    public static class KnownFolders
    {
        /// <summary>
        /// The user's Downloads folder.
        /// </summary>
        public static string GetDownloadPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }
    }
}
