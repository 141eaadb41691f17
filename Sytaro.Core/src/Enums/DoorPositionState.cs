/*
 * Sensed door position: unknown at 0, then closed or open. The members carry no description
 * attributes.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DoorPositionState
    {
        UNKNOWN,
        DOOR_CLOSED,
        DOOR_OPEN
    }
}
