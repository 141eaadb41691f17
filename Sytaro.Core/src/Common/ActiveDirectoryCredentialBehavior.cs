/*
 * Lists the three ways credentials can be handled for access profiles: none, add and remove, or
 * add only. Each member pairs a localized resource key with an English fallback description.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Common
{
    /// <summary>
    /// Unlike ActiveDirectoryDisableBehavior, this enum carries no EnumDescriptionTypeConverter
    /// attribute.
    /// </summary>
    public enum ActiveDirectoryCredentialBehavior
    {
        [LocalizedDescription("ActiveDirectoryCredentialBehaviorNONE", typeof(Resources))]
        [Description("Do not populate a credential")]
        NONE,
        [LocalizedDescription("ActiveDirectoryCredentialBehaviorADD_REMOVE", typeof(Resources))]
        [Description("Add and remove access profiles")]
        ADD_REMOVE,
        [LocalizedDescription("ActiveDirectoryCredentialBehaviorADD", typeof(Resources))]
        [Description("Add access profiles")]
        ADD
    }
}
