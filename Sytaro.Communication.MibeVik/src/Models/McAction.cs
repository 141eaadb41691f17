/*
 * Enumerates lock actions: toggling unlocked or locked, entering or leaving lockdown.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public enum McAction
    {
        TOGGLE_UNLOCKED,
        TOGGLE_LOCKED,
        ENTER_LOCKDOWN,
        EXIT_LOCKDOWN
    }
}
