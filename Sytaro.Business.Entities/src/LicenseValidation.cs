/*
 * Plain result of a license check: a validity flag, any failures, the features granted as
 * key/value pairs, and the license's holder, expiry and quantity details.
 */
using System;
using System.Collections.Generic;

namespace Sytaro.Business.Entities
{
    public class LicenseValidation
    {
        public bool IsValid { get; set; }
        public IEnumerable<ValidationFailure> ValidationFailures { get; set; }
        public IEnumerable<LicensedFeature> LicensedFeatures { get; set; }
        public Guid LicenseId { get; set; }
        public string LicenseHolderName { get; set; }
        public string LicenseHolderEmail { get; set; }
        public string LicenseHolderCompany { get; set; }
        public DateTime LicenseExpiration { get; set; }
        public int LicenseQuantity { get; set; }
    }
}
