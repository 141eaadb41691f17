/*
 * Enum converter that, when converting to string, returns a member's Description attribute text,
 * falling back to the member name; other destination types go to EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Sytaro.Core.Enums
{
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type) { }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {        
                if (value != null)
                {
                    var fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        return ((attributes.Length > 0) && (!String.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }
                // A null value, or one with no matching field such as an undefined number whose
                // ToString is "99", yields an empty string; an empty Description falls back to the
                // member name.
                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
