/*
 * Distinguishes on-premises from mobile systems; AcsViewModelWrite defaults to ON_PREM.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public enum AccessControlSystemType
    {
        ON_PREM,
        MOBILE
    }
}
