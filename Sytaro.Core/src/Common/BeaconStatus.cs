namespace Sytaro.Core.Common
{
    /// <summary>
    /// Implicit values 0–8; Unknown is 0 and so the default.
    /// </summary>
    public enum BeaconStatus
    {
        Unknown,
        UnknownBad,
        Good,
        KeyExchangeTimeout,
        ACSUnreachable,
        KeyMismatch,
        Reboot_Done,
        Scan_Done,
        Discover_Done
    }
}
