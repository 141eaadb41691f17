using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// The list of searchable properties for various items in the system.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum AuditLogSearchableProperties
    {
        /// <summary>
        /// The event date and time property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesEventDateTime), typeof(Resources)), Description("Event Date Time"),
            PropertySearchType(PropertySearchType.DateTime)]
        EventDateTime,

        /// <summary>
        /// The source entity name property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesSourceEntityName), typeof(Resources)), Description("Source Item Name"),
            PropertySearchType(PropertySearchType.Text)]
        SourceEntityName,

        /// <summary>
        /// The source Details property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesSourceDetails), typeof(Resources)), Description("Source Details"),
            PropertySearchType(PropertySearchType.Text)]
        SourceDetails,

        /// <summary>
        /// The event code property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesEventCode), typeof(Resources)), Description("Event Code"),
            PropertySearchType(PropertySearchType.Enum)]
        EventCode,

        /// <summary>
        /// The event code type property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesEventCodeType), typeof(Resources)), Description("Event Code Type"),
            PropertySearchType(PropertySearchType.Enum)]
        EventCodeType,

        /// <summary>
        /// The event source type property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesEventSourceType), typeof(Resources)), Description("Event Source Type"),
            PropertySearchType(PropertySearchType.Enum)]
        EventSourceType,

        /// <summary>
        /// The event source user property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.AuditLogSearchablePropertiesEventSourceUser), typeof(Resources)), Description("Event Source User/Operator"),
            PropertySearchType(PropertySearchType.Text)]
        SourceUserDisplayName
    }
}
