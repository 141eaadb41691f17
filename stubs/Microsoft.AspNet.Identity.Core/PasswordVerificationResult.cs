// Stand-in for ASP.NET Identity's PasswordVerificationResult (Microsoft.AspNet.Identity.Core is
// not served): what a password hasher says about a password.
namespace Microsoft.AspNet.Identity
{
    public enum PasswordVerificationResult
    {
        Failed = 0,
        Success = 1,
        /// <summary>
        /// The password is right, but the stored hash should be replaced by a new one.
        /// </summary>
        SuccessRehashNeeded = 2
    }
}
