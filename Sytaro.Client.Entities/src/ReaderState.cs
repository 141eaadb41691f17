using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ReaderState: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ReaderState : ReactiveObject
    {
        private int _readerId;
        private LockReaderCommState _commState;
        private bool _supportsEncryption;
        private bool _encryptionEnabled;

        [DataMember]
        public int ReaderId { get => _readerId; set => this.RaiseAndSetIfChanged(ref _readerId, value); }

        [DataMember]
        public LockReaderCommState CommState { get => _commState; set => this.RaiseAndSetIfChanged(ref _commState, value); }

        [DataMember]
        public bool SupportsEncryption { get => _supportsEncryption; set => this.RaiseAndSetIfChanged(ref _supportsEncryption, value); }

        [DataMember]
        public bool EncryptionEnabled { get => _encryptionEnabled; set => this.RaiseAndSetIfChanged(ref _encryptionEnabled, value); }
    }
}
