/*
 * Recipient of a delivery: a single user's email at 0 or a user group's email at 1, each with a
 * localized key and an English fallback.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DeliveryType
    {
        [LocalizedDescription("DeliveryTypeUSER_EMAIL", typeof(Resources))]
        [Description("User Email")]
        USER_EMAIL = 0,
        [LocalizedDescription("DeliveryTypeUSER_GROUP_EMAIL", typeof(Resources))]
        [Description("UserGroup Email")]
        USER_GROUP_EMAIL = 1
    }
}
