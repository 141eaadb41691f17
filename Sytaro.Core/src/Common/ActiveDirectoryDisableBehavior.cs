/*
 * Chooses what happens to credentials: nothing, blacklisting, automatic disabling, or automatic
 * disabling and enabling. Members are implicitly numbered 0 to 3, so NONE is the default. Each
 * member pairs a localized resource key with an English fallback.
 */
using Sytaro.Core.Enums;
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Common
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ActiveDirectoryDisableBehavior
    {
        [LocalizedDescription("ActiveDirectoryDisableBehaviorNONE", typeof(Resources))]
        [Description("Do Nothing")]
        NONE,
        [LocalizedDescription("ActiveDirectoryDisableBehaviorBLACKLIST", typeof(Resources))]
        [Description("Blacklist Credentials")]
        BLACKLIST,
        /// <summary>
        /// DISABLE turns credentials off automatically but leaves re-enabling to manual action,
        /// while ENABLE_DISABLE does both automatically.
        /// </summary>
        [LocalizedDescription("ActiveDirectoryDisableBehaviorDISABLE", typeof(Resources))]
        [Description("Auto Disable, Manual Enable Credentials")]
        DISABLE,
        [LocalizedDescription("ActiveDirectoryDisableBehaviorENABLE_DISABLE", typeof(Resources))]
        [Description("Auto Disable and Enable Credentials")]
        ENABLE_DISABLE
    }
}
