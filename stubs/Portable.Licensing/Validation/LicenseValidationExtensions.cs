// Stand-in for Portable.Licensing's standard checks (the package is not served): expiry and
// signature.
using System;

namespace Portable.Licensing.Validation
{
    public static class LicenseValidationExtensions
    {
        /// <summary>
        /// The licence must not have expired (its expiration date, UTC, is still to come).
        /// </summary>
        public static IValidationChain ExpirationDate(this IStartValidationChain validationChain)
        {
            return validationChain.AssertThat(license => license.Expiration > DateTime.UtcNow,
                new GeneralValidationFailure
                {
                    Message = "Licensing for this product has expired!",
                    HowToResolve = "Your license is expired. Please contact your distributor/vendor to renew the license."
                });
        }

        /// <summary>
        /// The licence must be signed with the private key of the given public key.
        /// </summary>
        public static IValidationChain Signature(this IStartValidationChain validationChain, string publicKey)
        {
            return validationChain.AssertThat(license => license.VerifySignature(publicKey),
                new GeneralValidationFailure
                {
                    Message = "License signature validation error!",
                    HowToResolve = "The license signature and data does not match. This usually happens when a license file is corrupted or has been altered."
                });
        }
    }
}
