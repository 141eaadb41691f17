/*
 * Value types for custom field definitions; String is the only member, so every value is String.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum CustomFieldDefinitionType
    {
        [LocalizedDescription("String", typeof(Resources))]
        String
    }
}
