using System;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Sytaro.Business.Managers.Test;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Communication.VideoIntegration;
using Sytaro.Core.Helpers;

namespace Sytaro.Business.Bootstrapper
{
    /// <summary>
    /// The server's settings (appSettings of the program's configuration file) as MEF exports: each
    /// value under the contract name "SytaroConfigurationLoader." plus its key, the video
    /// integration, cloud proxy and controller test settings as their interfaces. DBKey, SystemId
    /// and CardEncryptionKey must be set; a missing or unreadable value stops the loader with a
    /// ConfigurationErrorsException.
    /// </summary>
    [Export]
    [Export(typeof(IVideoIntegrationConfiguration))]
    [Export(typeof(ITestControllerConfiguration))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SytaroConfigurationLoader : IVideoIntegrationConfiguration, ITestControllerConfiguration
    {
        private const string ContractPrefix = "SytaroConfigurationLoader.";

        private readonly NameValueCollection _settings;

        public SytaroConfigurationLoader() : this(ConfigurationManager.AppSettings)
        {
        }

        public SytaroConfigurationLoader(NameValueCollection settings)
        {
            _settings = settings;

            DBKey = Required(nameof(DBKey));
            CardEncryptionKey = Required(nameof(CardEncryptionKey));
            if (!Guid.TryParse(Required(nameof(SystemId)), out var systemId))
                throw new ConfigurationErrorsException($"The setting {nameof(SystemId)} is not a GUID.");
            SystemId = systemId;

            CardBuilder_ConcurrentTasks = Read(nameof(CardBuilder_ConcurrentTasks), Environment.ProcessorCount);
            EnableEmergencyResponseMacro = Read(nameof(EnableEmergencyResponseMacro), false);
            ControllerPingMillis = Read(nameof(ControllerPingMillis), 5000);
            ControllerPingMaxWaitMultiplier = Read(nameof(ControllerPingMaxWaitMultiplier), 3f);
            Host = Read(nameof(Host), "");
            UseProxy = Read(nameof(UseProxy), false);
            UseLocalIdentityServer = Read(nameof(UseLocalIdentityServer), true);
            MaxPortraitWidth = Read(nameof(MaxPortraitWidth), 0);
            ServerLogPath = Read(nameof(ServerLogPath), Path.Combine(Path.GetDirectoryName(FileStorageHelper.QuaviViaServerConfigPath), "Logs", "ServerLog.log"));
            SEQLogPath = Read(nameof(SEQLogPath), "");
            ServerLogFileLimit = Read(nameof(ServerLogFileLimit), 50);
            ServerLogEventLevel = Read(nameof(ServerLogEventLevel), 2);
            ShareableDataPath = Read(nameof(ShareableDataPath), Path.Combine(Path.GetDirectoryName(FileStorageHelper.QuaviViaServerConfigPath), "ShareableData"));

            VideoIntegrationEnabled = Read(nameof(VideoIntegrationEnabled), false);
            VideoIntegrationType = Read(nameof(VideoIntegrationType), VideoIntegrationTypes.WisenetWave);
            VideoIntegrationHost = Read(nameof(VideoIntegrationHost), "");
            VideoIntegrationForceSslTrust = Read(nameof(VideoIntegrationForceSslTrust), false);
            VideoIntegrationUsername = Read(nameof(VideoIntegrationUsername), "");
            VideoIntegrationPassword = Read(nameof(VideoIntegrationPassword), "");

            CloudServerProxyConfig = new CloudServerProxyConfig
            {
                InstallationId = Read("ProxyInstallationId", ""),
                NamingConvention = Read("ProxyNamingConvention", ""),
                IsDynamic = Read("ProxyIsDynamic", false),
                Preferred = Read("ProxyPreferredProxies", "")
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => int.Parse(x.Trim(), CultureInfo.InvariantCulture))
                    .ToArray()
            };

            ControllerTest_Enabled = Read(nameof(ControllerTest_Enabled), false);
            ControllerTest_AcsVersionOverride = Read(nameof(ControllerTest_AcsVersionOverride), "");
            ControllerTest_AddDummyCredsCount = Read(nameof(ControllerTest_AddDummyCredsCount), 0);
            ControllerTest_AddDummyCredsToTop = Read(nameof(ControllerTest_AddDummyCredsToTop), false);
            ControllerTest_RealCredLimit = Read(nameof(ControllerTest_RealCredLimit), 0);
            ControllerTest_SendCredsAsUpsert = Read(nameof(ControllerTest_SendCredsAsUpsert), false);
            ControllerTest_DelayGetCredentialInfoMillis = Read(nameof(ControllerTest_DelayGetCredentialInfoMillis), 0);
            ControllerTest_ControllerIoEnabled = Read(nameof(ControllerTest_ControllerIoEnabled), false);
            ControllerTest_SetAllControllerInputTo = Read(nameof(ControllerTest_SetAllControllerInputTo), 0);
            ControllerTest_SetAllControllerOutputToAux = Read(nameof(ControllerTest_SetAllControllerOutputToAux), false);
            ControllerTest_TestOutputsAfterReconnect = Read(nameof(ControllerTest_TestOutputsAfterReconnect), false);
        }

        #region Named values

        /// <summary>
        /// Key of the stored controller passwords, door keys and other encrypted database values.
        /// </summary>
        [Export(ContractPrefix + nameof(DBKey))]
        public string DBKey { get; }

        /// <summary>
        /// This installation's id, written to every card and controller.
        /// </summary>
        [Export(ContractPrefix + nameof(SystemId))]
        public Guid SystemId { get; }

        [Export(ContractPrefix + nameof(CardEncryptionKey))]
        public string CardEncryptionKey { get; }

        [Export(ContractPrefix + nameof(CardBuilder_ConcurrentTasks))]
        public int CardBuilder_ConcurrentTasks { get; }

        [Export(ContractPrefix + nameof(EnableEmergencyResponseMacro))]
        public bool EnableEmergencyResponseMacro { get; }

        [Export(ContractPrefix + nameof(ControllerPingMillis))]
        public int ControllerPingMillis { get; }

        [Export(ContractPrefix + nameof(ControllerPingMaxWaitMultiplier))]
        public float ControllerPingMaxWaitMultiplier { get; }

        /// <summary>
        /// The address controllers and mobile programming devices are told to reach the server at;
        /// blank for the detected one.
        /// </summary>
        [Export(ContractPrefix + nameof(Host))]
        public string Host { get; }

        [Export(ContractPrefix + nameof(UseProxy))]
        public bool UseProxy { get; }

        [Export(ContractPrefix + nameof(UseLocalIdentityServer))]
        public bool UseLocalIdentityServer { get; }

        [Export(ContractPrefix + nameof(MaxPortraitWidth))]
        public int MaxPortraitWidth { get; }

        [Export(ContractPrefix + nameof(ServerLogPath))]
        public string ServerLogPath { get; }

        [Export(ContractPrefix + nameof(SEQLogPath))]
        public string SEQLogPath { get; }

        [Export(ContractPrefix + nameof(ServerLogFileLimit))]
        public int ServerLogFileLimit { get; }

        [Export(ContractPrefix + nameof(ServerLogEventLevel))]
        public int ServerLogEventLevel { get; }

        /// <summary>
        /// The folder the shared data packages are written to; it stands for the service that receives them.
        /// </summary>
        [Export(ContractPrefix + nameof(ShareableDataPath))]
        public string ShareableDataPath { get; }

        [Export(typeof(ICloudServerProxyConfig))]
        public ICloudServerProxyConfig CloudServerProxyConfig { get; }

        #endregion

        #region IVideoIntegrationConfiguration

        public bool VideoIntegrationEnabled { get; }
        public int VideoIntegrationType { get; }
        public string VideoIntegrationHost { get; }
        public bool VideoIntegrationForceSslTrust { get; }
        public string VideoIntegrationUsername { get; }
        public string VideoIntegrationPassword { get; }

        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(VideoIntegrationHost) && !string.IsNullOrWhiteSpace(VideoIntegrationUsername);
        }

        #endregion

        #region ITestControllerConfiguration

        public bool ControllerTest_Enabled { get; }
        public string ControllerTest_AcsVersionOverride { get; }
        public int ControllerTest_AddDummyCredsCount { get; }
        public bool ControllerTest_AddDummyCredsToTop { get; }
        public int ControllerTest_RealCredLimit { get; }
        public bool ControllerTest_SendCredsAsUpsert { get; }
        public int ControllerTest_DelayGetCredentialInfoMillis { get; }
        public bool ControllerTest_ControllerIoEnabled { get; }
        public int ControllerTest_SetAllControllerInputTo { get; }
        public bool ControllerTest_SetAllControllerOutputToAux { get; }
        public bool ControllerTest_TestOutputsAfterReconnect { get; }

        #endregion

        private string Required(string key)
        {
            var value = _settings[key];
            if (string.IsNullOrWhiteSpace(value))
                throw new ConfigurationErrorsException($"The setting {key} is missing.");
            return value;
        }

        private T Read<T>(string key, T defaultValue)
        {
            var value = _settings[key];
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            try
            {
                return (T)Convert.ChangeType(value.Trim(), typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new ConfigurationErrorsException($"The setting {key} ('{value}') is not a valid {typeof(T).Name}.", e);
            }
        }
    }
}
