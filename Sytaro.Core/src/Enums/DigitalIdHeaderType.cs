/*
 * Whether a digital ID header shows text or a logo; Text is the default.
 */
namespace Sytaro.Core.Enums
{
    public enum DigitalIdHeaderType
    {
        Text,
        Logo
    }
}
