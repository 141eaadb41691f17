using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// Searchable properties for the credentials.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum CredentialSearchableProperties
    {
        /// <summary>
        /// Credential Name
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesName), typeof(Resources)), Description("Credential Name"), 
            PropertySearchType(PropertySearchType.Text)]
        Name,

        /// <summary>
        /// Credential Blacklist
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesBlacklist), typeof(Resources)), Description("Blacklist"), 
            PropertySearchType(PropertySearchType.Bool)]
        Blacklist,

        /// <summary>
        /// Credential Owner
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesUser), typeof(Resources)), Description("User"),
            PropertySearchType(PropertySearchType.User)]
        User,

        /// <summary>
        /// Credential Credential Id
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesCredentialId), typeof(Resources)), Description("Credential ID"), 
            PropertySearchType(PropertySearchType.Number)]
        CredentialId,

        /// <summary>
        /// Credential Expiration Date
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesExpirationDate), typeof(Resources)), Description("Expiration Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        ExpirationDate,

        /// <summary>
        /// Credential Activation Date
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesActivationDate), typeof(Resources)), Description("Activation Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        ActivationDate,

        /// <summary>
        /// Credential Revalidation Date
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesRevalidationDate), typeof(Resources)), Description("Revalidation Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        RevalidationDate,

        /// <summary>
        /// Credential Created Date Time
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesCreatedDateTime), typeof(Resources)), Description("Created Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        CreatedDateTime,

        /// <summary>
        /// Credential Modified Date
        /// </summary>
        [LocalizedDescription(nameof(Resources.CredentialSearchablePropertiesModifiedDateTime), typeof(Resources)), Description("Modified Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        ModifiedDateTime,
    }
}
