/*
 * Enumerates account states: normal, disabled, or flagged with payment issues.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public enum AccountStatus
    {
        NORMAL,
        DISABLED,
        PAYMENT_ISSUES
    }
}
