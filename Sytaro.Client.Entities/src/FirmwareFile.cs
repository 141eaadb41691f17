using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity FirmwareFile: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class FirmwareFile : ReactiveEntityBase
    {
        private int _controllerFirmwareId;
        private int _versionMajor;
        private int _versionMinor;
        private int _versionBuild;
        private string _rawVersion;
        private string _hardwareCompatibilityVersions;
        private string _validationHash;
        private int? _mediaId;
        private FirmwareType _firmwareType;

        [DataMember]
        public int ControllerFirmwareId { get => _controllerFirmwareId; set => this.RaiseAndSetIfChanged(ref _controllerFirmwareId, value); }

        [DataMember]
        public int VersionMajor { get => _versionMajor; set => this.RaiseAndSetIfChanged(ref _versionMajor, value); }

        [DataMember]
        public int VersionMinor { get => _versionMinor; set => this.RaiseAndSetIfChanged(ref _versionMinor, value); }

        [DataMember]
        public int VersionBuild { get => _versionBuild; set => this.RaiseAndSetIfChanged(ref _versionBuild, value); }

        [DataMember]
        public string RawVersion { get => _rawVersion; set => this.RaiseAndSetIfChanged(ref _rawVersion, value); }

        [DataMember]
        public string HardwareCompatibilityVersions { get => _hardwareCompatibilityVersions; set => this.RaiseAndSetIfChanged(ref _hardwareCompatibilityVersions, value); }

        [DataMember]
        public string ValidationHash { get => _validationHash; set => this.RaiseAndSetIfChanged(ref _validationHash, value); }

        [DataMember]
        public int? MediaId { get => _mediaId; set => this.RaiseAndSetIfChanged(ref _mediaId, value); }

        [DataMember]
        public FirmwareType FirmwareType { get => _firmwareType; set => this.RaiseAndSetIfChanged(ref _firmwareType, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }
    }
}
