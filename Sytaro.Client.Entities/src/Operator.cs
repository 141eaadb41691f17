using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Operator: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Operator : ReactiveObject
    {
        private int _operatorUserId;
        private string _userName;
        private string _email;
        private string _firstName;
        private string _lastName;
        private string _phoneNumber;
        private bool _lockoutEnabled;
        private int _accessFailedCount;
        private string _notes;
        private bool _canDelete;

        [DataMember]
        public int OperatorUserId { get => _operatorUserId; set => this.RaiseAndSetIfChanged(ref _operatorUserId, value); }

        [DataMember]
        public string UserName { get => _userName; set => this.RaiseAndSetIfChanged(ref _userName, value); }

        [DataMember]
        public string Email { get => _email; set => this.RaiseAndSetIfChanged(ref _email, value); }

        [DataMember]
        public string FirstName { get => _firstName; set => this.RaiseAndSetIfChanged(ref _firstName, value); }

        [DataMember]
        public string LastName { get => _lastName; set => this.RaiseAndSetIfChanged(ref _lastName, value); }

        [DataMember]
        public string PhoneNumber { get => _phoneNumber; set => this.RaiseAndSetIfChanged(ref _phoneNumber, value); }

        [DataMember]
        public bool LockoutEnabled { get => _lockoutEnabled; set => this.RaiseAndSetIfChanged(ref _lockoutEnabled, value); }

        [DataMember]
        public int AccessFailedCount { get => _accessFailedCount; set => this.RaiseAndSetIfChanged(ref _accessFailedCount, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public bool CanDelete { get => _canDelete; set => this.RaiseAndSetIfChanged(ref _canDelete, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }
    }
}
