using System;
using System.ComponentModel;
using ReactiveUI;
using Sytaro.Core.Enums.AdvancedEdit;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.Converters
{
    /// <summary>
    /// Shows an enum value as its (localized) description, or its name when it has none.
    /// </summary>
    public class EnumDescriptionConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            var enumType = Nullable.GetUnderlyingType(fromType) ?? fromType;
            return enumType.IsEnum && toType == typeof(string) ? 100 : 0;
        }

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = from is Enum value
                ? (value.GetAttributeOfType<LocalizedDescriptionAttribute>() ?? value.GetAttributeOfType<DescriptionAttribute>())?.Description ?? value.ToString()
                : null;
            return true;
        }
    }
}
