/*
 * Holds mobile credential settings as a data contract whose setters go through ReactiveUI's
 * RaiseAndSetIfChanged, which stores the value and raises a change notification only when the new
 * value differs from the current one. Each property reads and writes its own backing field, with
 * two exceptions: EntityId, which goes through MobileCredentialSettingsId, and IntegratorIdString,
 * which converts to and from IntegratorId. Field initialisers give a new instance its starting
 * values.
 */
using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity MobileCredentialSettings: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class MobileCredentialSettings : ReactiveEntityBase
    {
        private int _mobileCredentialSettingsId;
        private bool _isEnabled;
        private string _host;
        private string _acsName = "";
        private string _mcAcsId;
        private byte[] _mcTokenEnc;
        private string _mcToken;
        private string _instanceToken;
        private bool _forceOnline = false;
        private Guid? _integratorId;
        /// <summary>
        /// A new instance starts with a 48-hour revalidation interval until a value is set.
        /// </summary>
        private int _mcRevalidationIntervalHours = 48;

        [DataMember]
        public int MobileCredentialSettingsId { get => _mobileCredentialSettingsId; set => this.RaiseAndSetIfChanged(ref _mobileCredentialSettingsId, value); }

        [DataMember]
        public bool IsEnabled { get => _isEnabled; set => this.RaiseAndSetIfChanged(ref _isEnabled, value); }

        [DataMember]
        public string Host { get => _host; set => this.RaiseAndSetIfChanged(ref _host, value); }

        [DataMember]
        public string AcsName { get => _acsName; set => this.RaiseAndSetIfChanged(ref _acsName, value); }

        [DataMember]
        public string McAcsId { get => _mcAcsId; set => this.RaiseAndSetIfChanged(ref _mcAcsId, value); }

        [DataMember]
        public byte[] McTokenEnc { get => _mcTokenEnc; set => this.RaiseAndSetIfChanged(ref _mcTokenEnc, value); }

        [DataMember]
        public string McToken { get => _mcToken; set => this.RaiseAndSetIfChanged(ref _mcToken, value); }

        [DataMember]
        public string InstanceToken { get => _instanceToken; set => this.RaiseAndSetIfChanged(ref _instanceToken, value); }

        [DataMember]
        public bool ForceOnline { get => _forceOnline; set => this.RaiseAndSetIfChanged(ref _forceOnline, value); }

        [DataMember]
        public Guid? IntegratorId { get => _integratorId; set => this.RaiseAndSetIfChanged(ref _integratorId, value); }

        [DataMember]
        public int McRevalidationIntervalHours { get => _mcRevalidationIntervalHours; set => this.RaiseAndSetIfChanged(ref _mcRevalidationIntervalHours, value); }

        /// <summary>
        /// EntityId is a second data member over the same value, so setting either one updates
        /// MobileCredentialSettingsId and raises its notification.
        /// </summary>
        [DataMember]
        public int EntityId { get => MobileCredentialSettingsId; set => MobileCredentialSettingsId = value; }


        /// <summary>
        /// Client only: IntegratorId as text for the editor; text that is no Guid clears it.
        /// </summary>
        public string IntegratorIdString
        {
            get => IntegratorId?.ToString();
            // For example, "abc", an empty string or null makes TryParse fail and sets
            // IntegratorId to null, while a valid Guid string sets it and the getter returns it in
            // Guid's default hyphenated format.
            set => IntegratorId = Guid.TryParse(value, out var id) ? id : (Guid?)null;
        }
    }
}
