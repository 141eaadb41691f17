using System.IO;
using Microsoft.Extensions.Configuration;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Reads ExtendedConfig.json from the application base directory. A missing file means the
    /// system has no extended configuration.
    /// </summary>
    public class ExtendedConfigManager
    {
        /// <summary>
        /// Only the existence of the file is checked. A file that is present but unreadable, or
        /// contains malformed JSON, throws an exception other than FileNotFoundException, and that
        /// exception is not caught here.
        /// </summary>
        public static bool SystemHasExtendedConfig()
        {
            // This local variable is not used; the builder reads BaseDirectory again.
            string currentDirectory = System.AppDomain.CurrentDomain.BaseDirectory;

            bool systemHasExtendedConfig = true;
            try
            {
                // AddJsonFile without the optional flag makes Build throw FileNotFoundException
                // when the file is missing. That exception is the only signal this method relies
                // on.
                var config = new ConfigurationBuilder()
                .SetBasePath(System.AppDomain.CurrentDomain.BaseDirectory)
                .AddJsonFile("ExtendedConfig.json")
                .Build();
            }
            catch (FileNotFoundException)
            {
                systemHasExtendedConfig = false;
            }

            return systemHasExtendedConfig;
        }

        /// <summary>
        /// Returns an instance of CustomCardConfig if the server currently has an extended config.
        /// If an extended configuration is not setup, the returned object will be null.
        /// </summary>
        /// <returns></returns>
        public static CustomCardConfig GetCustomCardConfig()
        {
            // The file is read again on every call, so changes made while the server is running
            // are picked up on the next call.
            try
            {
                var config = new ConfigurationBuilder()
                .SetBasePath(System.AppDomain.CurrentDomain.BaseDirectory)
                .AddJsonFile("ExtendedConfig.json")
                .Build();

                // If the section is missing or empty, Get returns null.
                var customConfigSection = config.GetSection("CustomCardConfig");
                CustomCardConfig customConfig = customConfigSection.Get<CustomCardConfig>();

                // Null means the file exists but has no CustomCardConfig. Callers cannot tell this
                // case apart from a missing file.
                if (customConfig == null)
                {
                    return null;
                }

                // Convert the hexstrings of keys into bytes, required for encryption/decryption
                if(customConfig.AppReadKey != null)
                {
                    // Each key is converted only when its hex string is present. Otherwise the
                    // matching byte property keeps its default, so each one has to be checked
                    // separately before use.
                    customConfig.AppReadKeyBytes = Sytaro.Communication.Common.Cryptography.GetKeyBytes(customConfig.AppReadKey);
                }

                if (customConfig.AppWriteKey != null)
                {
                    customConfig.AppWriteKeyBytes = Sytaro.Communication.Common.Cryptography.GetKeyBytes(customConfig.AppWriteKey);
                }

                if (customConfig.CustomIdReadKey != null)
                {
                    customConfig.CustomIdReadKeyBytes = Sytaro.Communication.Common.Cryptography.GetKeyBytes(customConfig.CustomIdReadKey);
                }

                if (customConfig.CustomIdWriteKey != null)
                {
                    customConfig.CustomIdWriteKeyBytes = Sytaro.Communication.Common.Cryptography.GetKeyBytes(customConfig.CustomIdWriteKey);
                }

                return customConfig;
            }
            catch(FileNotFoundException)
            {
                // Extended config not defined on this machine.
                // Return null to indicate to Hardware Manager Ui that custom cards functionalityy should be disabled.
                return null;
            }
       }
    }
}
