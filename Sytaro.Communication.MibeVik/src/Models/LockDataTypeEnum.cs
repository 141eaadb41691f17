/*
 * Lock data categories; UNKNOWN is zero, the fallback used by GetLockDataType.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public enum LockDataTypeEnum
    {
        UNKNOWN,
        AUDIT,
        AUDIT_MC_KEY
    }
}
