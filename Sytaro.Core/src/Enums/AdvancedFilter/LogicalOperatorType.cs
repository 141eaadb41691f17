using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// The list of possible logical operators (AND/OR).
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum LogicalOperatorType
    {
        /// <summary>
        /// The "AND" operator.
        /// </summary>
        [LocalizedDescription(nameof(Resources.LogicalOperatorTypeAND), typeof(Resources)), Description("AND (Exclusive)")]
        And,

        /// <summary>
        /// The "OR" operator.
        /// </summary>
        [LocalizedDescription(nameof(Resources.LogicalOperatorTypeOR), typeof(Resources)), Description("OR (Inclusive)")]
        Or
    }
}
