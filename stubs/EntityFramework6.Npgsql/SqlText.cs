// Stands in for the EntityFramework6.Npgsql package (not served): quoting, literals and type names shared by
// the query, modification and migration SQL that the provider writes for PostgreSQL.
using System;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Npgsql
{
    internal static class SqlText
    {
        /// <summary>PostgreSQL cuts identifiers at 63 bytes.</summary>
        private const int MaxIdentifierLength = 63;

        public static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        public static string QuoteString(string value)
        {
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Splits a migrations table name such as "dbo.Doors" into schema and table; a name without a
        /// schema is in "dbo", as the model's default schema is.
        /// </summary>
        public static void SplitName(string name, out string schema, out string table)
        {
            int dot = name.IndexOf('.');
            schema = dot < 0 ? "dbo" : name.Substring(0, dot);
            table = dot < 0 ? name : name.Substring(dot + 1);
        }

        public static string QuoteName(string name)
        {
            string schema, table;
            SplitName(name, out schema, out table);
            return Quote(schema) + "." + Quote(table);
        }

        /// <summary>
        /// Names longer than PostgreSQL keeps are cut and given a hash of the whole name, so two long
        /// names that share a beginning stay apart and the same name always gives the same result.
        /// </summary>
        public static string Shorten(string name)
        {
            if (Encoding.UTF8.GetByteCount(name) <= MaxIdentifierLength)
            {
                return name;
            }

            string hash;
            using (var md5 = MD5.Create())
            {
                hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(name))).Replace("-", string.Empty).Substring(0, 8);
            }

            var cut = new StringBuilder();
            foreach (char c in name)
            {
                if (Encoding.UTF8.GetByteCount(cut.ToString() + c) > MaxIdentifierLength - 9)
                {
                    break;
                }

                cut.Append(c);
            }

            return cut + "_" + hash;
        }

        /// <summary>The PostgreSQL type for a primitive type with its facets, as used in casts and columns.</summary>
        /// <summary>The primitive type of a value, the underlying one for an enum.</summary>
        public static PrimitiveType PrimitiveOf(TypeUsage type)
        {
            return type.EdmType as PrimitiveType ?? (type.EdmType as EnumType)?.UnderlyingType;
        }

        public static string TypeName(TypeUsage type)
        {
            var primitive = PrimitiveOf(type);
            if (primitive == null)
            {
                throw new NotSupportedException($"The Npgsql provider has no store type for '{type.EdmType.FullName}'.");
            }

            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Decimal:
                    byte precision, scale;
                    return NpgsqlProviderManifest.TryGetPrecisionAndScale(type, out precision, out scale)
                        ? $"numeric({precision},{scale})"
                        : "numeric";
                case PrimitiveTypeKind.String:
                    return "text";
                default:
                    return TypeName(primitive.PrimitiveTypeKind);
            }
        }

        public static string TypeName(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return "int2";
                case PrimitiveTypeKind.Int32: return "int4";
                case PrimitiveTypeKind.Int64: return "int8";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Decimal: return "numeric";
                case PrimitiveTypeKind.String: return "text";
                case PrimitiveTypeKind.Binary: return "bytea";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamptz";
                case PrimitiveTypeKind.Time: return "time";
                case PrimitiveTypeKind.Guid: return "uuid";
                default: throw new NotSupportedException($"The Npgsql provider has no store type for '{kind}'.");
            }
        }

        /// <summary>Writes a constant as a PostgreSQL literal of its own type.</summary>
        public static string Literal(object value)
        {
            if (value == null || value is DBNull)
            {
                return "NULL";
            }

            if (value is Enum)
            {
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            }

            switch (value)
            {
                case bool b:
                    return b ? "TRUE" : "FALSE";
                case string s:
                    return QuoteString(s);
                case byte _:
                case sbyte _:
                case short _:
                    return "CAST(" + Convert.ToString(value, CultureInfo.InvariantCulture) + " AS int2)";
                case int i:
                    return i.ToString(CultureInfo.InvariantCulture);
                case long l:
                    return "CAST(" + l.ToString(CultureInfo.InvariantCulture) + " AS int8)";
                case decimal m:
                    return "CAST(" + m.ToString(CultureInfo.InvariantCulture) + " AS numeric)";
                case double d:
                    return "CAST(" + QuoteString(d.ToString("R", CultureInfo.InvariantCulture)) + " AS float8)";
                case float f:
                    return "CAST(" + QuoteString(f.ToString("R", CultureInfo.InvariantCulture)) + " AS float4)";
                case Guid g:
                    return "CAST(" + QuoteString(g.ToString()) + " AS uuid)";
                case DateTime dt:
                    return "CAST(" + QuoteString(dt.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)) + " AS timestamp)";
                case DateTimeOffset dto:
                    return "CAST(" + QuoteString(dto.ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", CultureInfo.InvariantCulture)) + " AS timestamptz)";
                case TimeSpan ts:
                    return "CAST(" + QuoteString(ts.ToString("c", CultureInfo.InvariantCulture)) + " AS time)";
                case byte[] bytes:
                    return "CAST(" + QuoteString("\\x" + BitConverter.ToString(bytes).Replace("-", string.Empty)) + " AS bytea)";
                default:
                    throw new NotSupportedException($"The Npgsql provider cannot write a constant of type '{value.GetType()}'.");
            }
        }

        /// <summary>
        /// A bare integer in GROUP BY or ORDER BY is read by PostgreSQL as a column number, so such a
        /// key is written as an expression instead.
        /// </summary>
        public static string NotAnOrdinal(string sql)
        {
            int number;
            return int.TryParse(sql, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number)
                ? "CAST(" + sql + " AS int4)"
                : sql;
        }
    }
}
