/*
 * Reasons a credential is rejected: unreserved id, id taken, or invalid email.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public enum BadCredentialIdReason
    {
        CREDENTIAL_ID_NOT_RESERVED_BY_ACS,
        CREDENTIAL_ID_USED_BY_OTHER_CREDENTIAL,
        CREDENTIAL_EMAIL_ADDRESS_INVALID
    }
}
