using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Controller: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Controller : ReactiveEntityBase
    {
        private int _controllerId;
        private string _name;
        private string _externalId;
        private string _externalData;
        private bool _enabled;
        private bool _isTrusted;
        private Guid? _controllerGuid;
        private string _firmwareRawVersion;
        private int _firmwareMajorVersion;
        private int _firmwareMinorVersion;
        private int _firmwareBuildVersion;
        private string _hardwareRawVersion;
        private int _hardwareMajorVersion;
        private int _hardwareMinorVersion;
        private bool _overrideAddressInfo;
        private string _host;
        private int _port;
        private byte[] _fingerprint;
        private byte[] _passwordEnc;
        private int? _organizationId;
        private Guid? _organizationGuid;
        private string _mACAddress;
        private ControllerIO _controllerIO;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int ControllerId { get => _controllerId; set => this.RaiseAndSetIfChanged(ref _controllerId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public bool Enabled { get => _enabled; set => this.RaiseAndSetIfChanged(ref _enabled, value); }

        [DataMember]
        public bool IsTrusted { get => _isTrusted; set => this.RaiseAndSetIfChanged(ref _isTrusted, value); }

        [DataMember]
        public Guid? ControllerGuid { get => _controllerGuid; set => this.RaiseAndSetIfChanged(ref _controllerGuid, value); }

        [DataMember]
        public string FirmwareRawVersion { get => _firmwareRawVersion; set => this.RaiseAndSetIfChanged(ref _firmwareRawVersion, value); }

        [DataMember]
        public int FirmwareMajorVersion { get => _firmwareMajorVersion; set => this.RaiseAndSetIfChanged(ref _firmwareMajorVersion, value); }

        [DataMember]
        public int FirmwareMinorVersion { get => _firmwareMinorVersion; set => this.RaiseAndSetIfChanged(ref _firmwareMinorVersion, value); }

        [DataMember]
        public int FirmwareBuildVersion { get => _firmwareBuildVersion; set => this.RaiseAndSetIfChanged(ref _firmwareBuildVersion, value); }

        [DataMember]
        public string HardwareRawVersion { get => _hardwareRawVersion; set => this.RaiseAndSetIfChanged(ref _hardwareRawVersion, value); }

        [DataMember]
        public int HardwareMajorVersion { get => _hardwareMajorVersion; set => this.RaiseAndSetIfChanged(ref _hardwareMajorVersion, value); }

        [DataMember]
        public int HardwareMinorVersion { get => _hardwareMinorVersion; set => this.RaiseAndSetIfChanged(ref _hardwareMinorVersion, value); }

        [DataMember]
        public bool OverrideAddressInfo { get => _overrideAddressInfo; set => this.RaiseAndSetIfChanged(ref _overrideAddressInfo, value); }

        [DataMember]
        public string Host { get => _host; set => this.RaiseAndSetIfChanged(ref _host, value); }

        [DataMember]
        public int Port { get => _port; set => this.RaiseAndSetIfChanged(ref _port, value); }

        [DataMember]
        public byte[] Fingerprint { get => _fingerprint; set => this.RaiseAndSetIfChanged(ref _fingerprint, value); }

        [DataMember]
        public byte[] PasswordEnc { get => _passwordEnc; set => this.RaiseAndSetIfChanged(ref _passwordEnc, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid? OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public string MACAddress { get => _mACAddress; set => this.RaiseAndSetIfChanged(ref _mACAddress, value); }

        [DataMember]
        public ControllerIO ControllerIO { get => _controllerIO; set => this.RaiseAndSetIfChanged(ref _controllerIO, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private string _status;
        /// <summary>
        /// Client only: "Connected" or "Disconnected", as last seen.
        /// </summary>
        public string Status { get => _status; set => this.RaiseAndSetIfChanged(ref _status, value); }

        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }
    }
}
