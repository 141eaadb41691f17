namespace Sytaro.Core.UI
{
    /// <summary>
    /// The answer to the reset-for-new-hardware question of the door advanced settings.
    /// </summary>
    public enum ResetOptions
    {
        CANCEL,
        RESET,
        RESET_FOR_NEW_HARDWARE,
    }
}
