using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// The list of searchable properties for NotificationEvent.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum NotificationEventSearchableProperties
    {
        /// <summary>
        /// The when the event was generated property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.NotificationEventSearchablePropertiesGenerationDateTime), typeof(Resources)), Description("Date Generated"),
            PropertySearchType(PropertySearchType.DateTime)]
        GenerationDateTime,

        /// <summary>
        /// The when the notification property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.NotificationEventSearchablePropertiesNotificationName), typeof(Resources)), Description("Notification"),
            PropertySearchType(PropertySearchType.NotificationTrigger)]
        NotificationId,

        /// <summary>
        /// The when the notification X property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.NotificationEventSearchablePropertiesNotificationMessage), typeof(Resources)), Description("Notification Message"),
            PropertySearchType(PropertySearchType.Text)]
        NotificationMessage,

        /// <summary>
        /// The when the trigger source property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.NotificationEventSearchablePropertiesTriggerSource), typeof(Resources)), Description("Trigger Source"),
            PropertySearchType(PropertySearchType.Enum)]
        TriggerSource,

        /// <summary>
        /// The when the send state property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.NotificationEventSearchablePropertiesSendState), typeof(Resources)), Description("Send State"),
            PropertySearchType(PropertySearchType.Enum)]
        SendState,

        /// <summary>
        /// The when the recipients property.
        /// </summary>
        [LocalizedDescription(nameof(Resources.NotificationEventSearchablePropertiesRecipients), typeof(Resources)), Description("Recipients"),
            PropertySearchType(PropertySearchType.Text)]
        Recipients,
    }
}
