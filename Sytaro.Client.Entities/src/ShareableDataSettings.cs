using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.ShareableData;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// What the system shares, kept in SytaroConfiguration and sent on its own.
    /// </summary>
    [DataContract(Name = ShareableDataDataContractConstants.SettingsName, Namespace = ShareableDataDataContractConstants.Namespace)]
    public class ShareableDataSettings : ReactiveObject
    {
        private bool _sharingEnabled;
        private bool _serverLogsEnabled;
        private bool _controllerLogsEnabled;

        [DataMember]
        public bool SharingEnabled { get => _sharingEnabled; set => this.RaiseAndSetIfChanged(ref _sharingEnabled, value); }

        [DataMember]
        public bool ServerLogsEnabled { get => _serverLogsEnabled; set => this.RaiseAndSetIfChanged(ref _serverLogsEnabled, value); }

        [DataMember]
        public bool ControllerLogsEnabled { get => _controllerLogsEnabled; set => this.RaiseAndSetIfChanged(ref _controllerLogsEnabled, value); }
    }
}
