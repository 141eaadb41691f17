/*
 * How an action handles an aux output: follow the controller's configured timing, keep it on, turn
 * it off, or do nothing. UseConfig is 0 and the default.
 */
using Sytaro.Core.Localization;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    public enum ActionAuxOutputTiming
    {
        [Description("Use Controllers Output Config Timing")]
        UseConfig,
        [Description("Keep On")]
        KeepOn,
        [Description("Turn Off")]
        TurnOff,
        [Description("None")]
        None
    }
}
