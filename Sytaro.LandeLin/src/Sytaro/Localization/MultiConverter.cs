/*
 * Composes localized text for a MultiBinding: the first value is a format string and the remaining
 * values become its arguments, with enum values shown through their LocalizedDescriptionAttribute.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

using Sytaro.Core.Localization;

namespace Sytaro.Localization
{
    public class MultiConverter : IMultiValueConverter
    {
        public MultiConverter()
        {
        }


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {

            if (values.Length == 0)
            {
                return "";
            }
            else if (values.Length == 1)
            {
                // A single value is returned as is, without formatting or conversion to string.
                return values[0];
            }
            else
            {
                try
                {
                    var args = values.ToList().Skip(1).Select(x =>
                    {
                        if (x == null) return "?";
                        else if (x is Enum)
                        {
                            return GetEnumDescription(x);
                        }

                        return x.ToString();
                    }).ToList();
  
                    // Padding to ten gives placeholders {0} to {9} an argument; values "{0} of
                    // {1}" and 3 give "3 of ?".
                    while (args.Count < 10)
                    {
                        args.Add("?");
                    }

                    string format = values[0]?.ToString();
                    // A null format yields an empty result string.
                    if (format == null) format = "";
                    var formatArgs = args.ToArray();
                    return String.Format(format, formatArgs);
                }
                catch (Exception)
                {
                    // Malformed braces or a placeholder above {9} make String.Format throw, which
                    // ends here and returns the fixed message.
                    Console.WriteLine("Error while formatting localized text.");
                    return "Error formatting text, check that you have enough parameters";
                }
            }
        }

        private string GetEnumDescription(object x)
        {
            string desc = x.ToString();
            // Finds the enum member's field by name; the first LocalizedDescriptionAttribute on it
            // supplies the text, otherwise the member name is used.
            FieldInfo fi = x.GetType().GetField(desc);
            LocalizedDescriptionAttribute[] attributes = (LocalizedDescriptionAttribute[])fi.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                desc = attributes[0].Description;
            }

            return desc;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way use is supported.
            throw new NotSupportedException();
        }

    }
}
