using System;
using System.IO;

namespace SolriTra.Mobile.Droid
{
    public static class DatabaseAccessHelper
    {
        /// <summary>
        /// The file's path in the app's private files folder (SpecialFolder.Personal on Android).
        /// </summary>
        public static string GetLocalFilePath(string filename)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename);
        }
    }
}
