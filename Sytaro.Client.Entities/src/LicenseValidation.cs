using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity LicenseValidation: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class LicenseValidation : ReactiveObject
    {
        private bool _isValid;
        private IEnumerable<ValidationFailure> _validationFailures;
        private IEnumerable<LicensedFeature> _licensedFeatures;
        private Guid _licenseId;
        private string _licenseHolderName;
        private string _licenseHolderEmail;
        private string _licenseHolderCompany;
        private DateTime _licenseExpiration;
        private int _licenseQuantity;

        [DataMember]
        public bool IsValid { get => _isValid; set => this.RaiseAndSetIfChanged(ref _isValid, value); }

        [DataMember]
        public IEnumerable<ValidationFailure> ValidationFailures { get => _validationFailures; set => this.RaiseAndSetIfChanged(ref _validationFailures, value); }

        [DataMember]
        public IEnumerable<LicensedFeature> LicensedFeatures { get => _licensedFeatures; set => this.RaiseAndSetIfChanged(ref _licensedFeatures, value); }

        [DataMember]
        public Guid LicenseId { get => _licenseId; set => this.RaiseAndSetIfChanged(ref _licenseId, value); }

        [DataMember]
        public string LicenseHolderName { get => _licenseHolderName; set => this.RaiseAndSetIfChanged(ref _licenseHolderName, value); }

        [DataMember]
        public string LicenseHolderEmail { get => _licenseHolderEmail; set => this.RaiseAndSetIfChanged(ref _licenseHolderEmail, value); }

        [DataMember]
        public string LicenseHolderCompany { get => _licenseHolderCompany; set => this.RaiseAndSetIfChanged(ref _licenseHolderCompany, value); }

        [DataMember]
        public DateTime LicenseExpiration { get => _licenseExpiration; set => this.RaiseAndSetIfChanged(ref _licenseExpiration, value); }

        [DataMember]
        public int LicenseQuantity { get => _licenseQuantity; set => this.RaiseAndSetIfChanged(ref _licenseQuantity, value); }
    }
}
