/*
 * Horizontal placement for digital ID content; the default is LEFT at 0, not CENTER.
 */
namespace Sytaro.Core.Enums
{
    public enum DigitalIdPosition
    {
        LEFT,
        RIGHT,
        CENTER
    }
}
