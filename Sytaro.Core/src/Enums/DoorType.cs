/*
 * Door type, online or offline, with Unassigned at 0, so an unset type reads as unassigned. Each
 * member has only a localized key.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DoorType
    {
        [LocalizedDescription("DoorTypeUnassigned", typeof(Resources))]
        Unassigned,
        [LocalizedDescription("DoorTypeOnline", typeof(Resources))]
        Online,
        [LocalizedDescription("DoorTypeOffline", typeof(Resources))]
        Offline
    }
}
