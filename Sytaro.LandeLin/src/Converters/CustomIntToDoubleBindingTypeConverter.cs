using System;
using ReactiveUI;

namespace Sytaro.LandeLin.Converters
{
    /// <summary>
    /// Binds whole-number view model values to the double-valued number editors, and back (rounded).
    /// </summary>
    public class CustomIntToDoubleBindingTypeConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            bool IsInt(Type t) => t == typeof(int) || t == typeof(int?);
            bool IsDouble(Type t) => t == typeof(double) || t == typeof(double?);
            return (IsInt(fromType) && IsDouble(toType)) || (IsDouble(fromType) && IsInt(toType)) ? 100 : 0;
        }

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            switch (from)
            {
                case null:
                    result = Nullable.GetUnderlyingType(toType) != null ? null : Activator.CreateInstance(toType);
                    return true;
                case int whole:
                    result = (double)whole;
                    return true;
                case double number:
                    result = (int)Math.Round(number);
                    return true;
                default:
                    result = null;
                    return false;
            }
        }
    }
}
