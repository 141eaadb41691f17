using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// Searchable properties for the credentials.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum MobileCredentialUserSearchableProperties
    {
        /// <summary>
        /// Mobile Credential User Name.
        /// </summary>
        [LocalizedDescription(nameof(Resources.MobileCredentialUserSearchablePropertiesName), typeof(Resources)), Description("Name"), 
            PropertySearchType(PropertySearchType.Text)]
        Name,
    }
}
