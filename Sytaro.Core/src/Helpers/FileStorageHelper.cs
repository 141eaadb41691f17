using System;
using System.IO;

namespace Sytaro.Core.Helpers
{
    /// <summary>
    /// Folders of the server's own files: its settings (Config) and its database backups (Backup),
    /// under Sytaro\QuaviViaServer in the common application data folder (C:\ProgramData on
    /// Windows, /usr/share under Mono), or under QuaviViaServer in the folder that the environment
    /// variable SYTARO_DATA names, when it is set.
    /// </summary>
    public static class FileStorageHelper
    {
        private const string DataFolderVariable = "SYTARO_DATA";

        public static string QuaviViaServerConfigPath
        {
            get { return Path.Combine(QuaviViaServerPath, "Config"); }
        }

        public static string QuaviViaServerBackupPath
        {
            get { return Path.Combine(QuaviViaServerPath, "Backup"); }
        }

        public static void EnsurePathsExist()
        {
            Directory.CreateDirectory(QuaviViaServerConfigPath);
            Directory.CreateDirectory(QuaviViaServerBackupPath);
        }

        private static string QuaviViaServerPath
        {
            get
            {
                var dataFolder = Environment.GetEnvironmentVariable(DataFolderVariable);
                if (string.IsNullOrEmpty(dataFolder))
                {
                    dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sytaro");
                }
                return Path.Combine(dataFolder, "QuaviViaServer");
            }
        }
    }
}
