using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedEdit
{
    /// <summary>
    /// The values that can be edited in a particular credential or list of credentials under advance edit
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum CredentialEditableProperties
    {
        /// <summary>
        /// Name property of the credential.
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialEditablePropertiesName), typeof(Resources)),
            Description("Credential Name"), PropertyEditType(PropertyEditType.Text)]
        Name,

        /// <summary>
        /// End Date from the TDateRange.
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialEditablePropertiesExpirationDate), typeof(Resources)),
            Description("Expiration Date"), PropertyEditType(PropertyEditType.DateTime)]
        ExpirationDate,

        /// <summary>
        /// CredentialOwner from the TCredentialOwner under CredentialOwners list.
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialEditablePropertiesUser), typeof(Resources)),
            Description("User"), PropertyEditType(PropertyEditType.User)]
        User,

        /// <summary>
        /// Blacklist property of the credential.
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialEditablePropertiesBlacklist), typeof(Resources)),
            Description("Blacklist"), PropertyEditType(PropertyEditType.Bool)]
        Blacklist,

        /// <summary>
        /// Indicates if credential is Mobile Credential
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialEditablePropertiesMobileCredential), typeof(Resources)),
            Description("MobileCredential"), PropertyEditType(PropertyEditType.Bool)]
        MobileCredential
    }

    /// <summary>
    /// The edit type that is applicable depending upon the CredentialAdvancedEditProperties selected.
    /// </summary>
    public enum PropertyEditType
    {
        /// <summary>
        /// Indicates the CredentialEditableProperty was on type text.
        /// </summary>
        Text,

        /// <summary>
        /// Indicates the CredentialEditableProperty was a date time.
        /// </summary>
        DateTime,

        /// <summary>
        /// Indicates the CredentialEditableProperty was a user.
        /// </summary>
        User,

        /// <summary>
        /// Indicates the CredentialEditableProperty was a boolean.
        /// </summary>
        Bool
    }
}
