namespace Sytaro.Core.Common
{
    /// <summary>
    /// Implicit values 0–5; UNKNOWN is 0 and so the default.
    /// </summary>
    public enum BeaconStatus
    {
        UNKNOWN,
        UNKNOWNBAD,
        GOOD,
        KEYEXCHANGETIMEOUT,
        ACSUNREACHABLE,
        KEYMISMATCH
    }
}
