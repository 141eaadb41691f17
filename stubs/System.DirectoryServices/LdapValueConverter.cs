// Stand-in for the value typing of Windows ADSI's System.DirectoryServices: an LDAP value is
// handed over as int or long (INTEGER), bool (Boolean), DateTime (Generalized/UTC Time), byte[]
// (octet string, binary, JPEG, certificates) or string (all other syntaxes), by the syntax the
// server's schema gives the attribute (or the attribute it derives from).
using Novell.Directory.Ldap;
using System.Globalization;
using System.Linq;

namespace System.DirectoryServices
{
    internal class LdapValueConverter
    {
        private const string SyntaxPrefix = "1.3.6.1.4.1.1466.115.121.1.";
        private readonly LdapSchema _schema;

        public LdapValueConverter(LdapSchema schema)
        {
            _schema = schema;
        }

        public object[] Convert(LdapAttribute attribute)
        {
            switch (GetSyntax(attribute.Name))
            {
                case SyntaxPrefix + "27":
                    return attribute.StringValueArray.Select(ToInteger).ToArray();
                case SyntaxPrefix + "7":
                    return attribute.StringValueArray.Select(x => (object)string.Equals(x, "TRUE", StringComparison.OrdinalIgnoreCase)).ToArray();
                case SyntaxPrefix + "24":
                case SyntaxPrefix + "53":
                    return attribute.StringValueArray.Select(ToDateTime).ToArray();
                case SyntaxPrefix + "40":
                case SyntaxPrefix + "5":
                case SyntaxPrefix + "28":
                case SyntaxPrefix + "8":
                    return attribute.ByteValueArray.Select(x => (object)(byte[])(Array)x).ToArray();
                default:
                    return attribute.StringValueArray.Cast<object>().ToArray();
            }
        }

        private string GetSyntax(string attributeName)
        {
            var schema = _schema.getAttributeSchema(attributeName);
            for (var depth = 0; schema != null && depth < 10; depth++)
            {
                if (schema.SyntaxString != null)
                    return schema.SyntaxString.Split('{')[0];
                schema = schema.Superior == null ? null : _schema.getAttributeSchema(schema.Superior);
            }
            return null;
        }

        private static object ToInteger(string value)
        {
            var number = long.Parse(value, CultureInfo.InvariantCulture);
            return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
        }

        private static object ToDateTime(string value)
        {
            var formats = new[] { "yyyyMMddHHmmss'Z'", "yyyyMMddHHmmss.FFFFFFF'Z'", "yyMMddHHmmss'Z'", "yyyyMMddHHmm'Z'" };
            return DateTime.ParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
    }
}
