using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    /// <summary>
    /// Indicates the data being queried
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum TriggerDataType
    {
        /// <summary>
        /// No data to compare to
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeNONE), typeof(Resources)), Description("None")]
        NONE,
        /// <summary>
        /// The number/int value of the event that occurred
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeVALUE), typeof(Resources)), Description("Value")]
        VALUE,
        /// <summary>
        /// Indicates the User id of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeUSER), typeof(Resources)), Description("User")]
        USER,
        /// <summary>
        /// Indicates the User id of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeUSERID), typeof(Resources)), Description("User ID")]
        USER_ID,
        /// <summary>
        /// Indicates local time of door
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeDOOR_LOCAL_TIME), typeof(Resources)), Description("Door Local Time")]
        DOOR_LOCAL_TIME,
        /// <summary>
        /// Indicates the Door id of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeDOOR), typeof(Resources)), Description("Door")]
        DOOR,
        /// <summary>
        /// Indicates the Door id of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeDOORID), typeof(Resources))]
        DOOR_ID,
        /// <summary>
        /// Indicates the operator id of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeOPERATOR), typeof(Resources)), Description("Operator")]
        OPERATOR,
        /// <summary>
        /// Indicates a lockdown id
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeLOCKDOWN), typeof(Resources)), Description("Lockdown")]
        LOCKDOWN,
        /// <summary>
        /// Indicates the audit info of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeAUDIT_INFO), typeof(Resources)), Description("Audit Info")]
        AUDIT_INFO,
        /// <summary>
        /// Indicates the credential info of the associated event
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeCREDENTIAL), typeof(Resources)), Description("Credential")]
        CREDENTIAL,
        /// <summary>
        /// Indicates a time interval
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerDataTypeINTERVAL), typeof(Resources)), Description("Interval")]
        INTERVAL,
        /// <summary>
        /// Auxilarry Input
        /// </summary>
        [Description("Controller Aux Input")]
        CONTROLLER_AUX_INPUT,
        /// <summary>
        /// Controller Guid Picker
        /// </summary>
        [Description("Controller Guid")]
        CONTROLLER_GUID,
        /// <summary>
        /// Id of a Configured Assistance Button
        /// </summary>
        [Description("Assistance Button Configuration Id")]
        ASSISTANCE_BUTTON_CONFIGURATION_ID,
        /// <summary>
        /// Id of a specific action defined in the ScheduleActions
        /// </summary>
        [Description("Assistance Action Id")]
        ASSISTANCE_ACTION_ID,

        /// <summary>
        /// Address of a nearby Bluetooth device
        /// </summary>
        [Description("NearbyBluetoothAddress")]
        NEARBY_BLUETOOTH_ADDRESS,

        /// <summary>
        /// An incoming message
        /// </summary>
        [Description("IncommingMessage")]
        INCOMMING_MESSAGE,
    }
}
