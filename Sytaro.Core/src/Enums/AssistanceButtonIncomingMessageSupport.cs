/*
 * Whether an assistance button accepts an incoming message: never, optionally, or always required.
 */
using Sytaro.Core.Localization;

namespace Sytaro.Core.Enums
{
    public enum AssistanceButtonIncomingMessageSupport
    {
        None,
        Option,
        Required
    }
}
