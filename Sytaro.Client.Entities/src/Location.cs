using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Location: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Location : ReactiveEntityBase
    {
        private int _locationId;
        private string _externalId;
        private string _externalData;
        private string _locationName;
        private string _addressLine1;
        private string _addressLine2;
        private string _city;
        private string _state;
        private string _country;
        private string _postalCode;
        private int? _organizationId;
        private Guid _organizationGuid;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private bool _deleteFlag;
        private bool _isDefault;

        [DataMember]
        public int LocationId { get => _locationId; set => this.RaiseAndSetIfChanged(ref _locationId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public string LocationName { get => _locationName; set => this.RaiseAndSetIfChanged(ref _locationName, value); }

        [DataMember]
        public string AddressLine1 { get => _addressLine1; set => this.RaiseAndSetIfChanged(ref _addressLine1, value); }

        [DataMember]
        public string AddressLine2 { get => _addressLine2; set => this.RaiseAndSetIfChanged(ref _addressLine2, value); }

        [DataMember]
        public string City { get => _city; set => this.RaiseAndSetIfChanged(ref _city, value); }

        [DataMember]
        public string State { get => _state; set => this.RaiseAndSetIfChanged(ref _state, value); }

        [DataMember]
        public string Country { get => _country; set => this.RaiseAndSetIfChanged(ref _country, value); }

        [DataMember]
        public string PostalCode { get => _postalCode; set => this.RaiseAndSetIfChanged(ref _postalCode, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        [DataMember]
        public int EntityId { get => LocationId; set => LocationId = value; }
    }
}
