// Stands in for the EntityFramework6.Npgsql package (not served): maps Entity Framework's primitive types
// to the PostgreSQL store types of NpgsqlProviderManifest.xml and back.
using System;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Text;
using System.Xml;

namespace Npgsql
{
    public class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>The longest varchar PostgreSQL accepts; longer strings are stored as text.</summary>
        private const int MaxVarcharLength = 10485760;

        /// <summary>The escape character used in LIKE patterns built from parameters.</summary>
        internal const char LikeEscapeCharacter = '~';

        public NpgsqlProviderManifest()
            : base(GetManifestReader())
        {
        }

        private static XmlReader GetManifestReader()
        {
            return XmlReader.Create(typeof(NpgsqlProviderManifest).Assembly.GetManifestResourceStream("Npgsql.NpgsqlProviderManifest.xml"));
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException($"The Npgsql provider does not describe '{informationType}'.");
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            if (storeType == null)
            {
                throw new ArgumentNullException(nameof(storeType));
            }

            string name = storeType.EdmType.Name.ToLowerInvariant();
            PrimitiveType edm = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            switch (name)
            {
                case "text":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "varchar":
                case "bpchar":
                    int? length = GetMaxLength(storeType);
                    return length.HasValue
                        ? TypeUsage.CreateStringTypeUsage(edm, true, name == "bpchar", length.Value)
                        : TypeUsage.CreateStringTypeUsage(edm, true, name == "bpchar");
                case "bytea":
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "numeric":
                    byte precision, scale;
                    return TryGetPrecisionAndScale(storeType, out precision, out scale)
                        ? TypeUsage.CreateDecimalTypeUsage(edm, precision, scale)
                        : TypeUsage.CreateDecimalTypeUsage(edm);
                case "timestamp":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case "timestamptz":
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edm, null);
                case "time":
                    return TypeUsage.CreateTimeTypeUsage(edm, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            if (edmType == null)
            {
                throw new ArgumentNullException(nameof(edmType));
            }

            var primitive = edmType.EdmType as PrimitiveType;
            if (primitive == null)
            {
                throw new NotSupportedException($"The Npgsql provider cannot store the type '{edmType.EdmType.FullName}'.");
            }

            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean:
                    return Store("bool");
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16:
                    return Store("int2");
                case PrimitiveTypeKind.Int32:
                    return Store("int4");
                case PrimitiveTypeKind.Int64:
                    return Store("int8");
                case PrimitiveTypeKind.Single:
                    return Store("float4");
                case PrimitiveTypeKind.Double:
                    return Store("float8");
                case PrimitiveTypeKind.Decimal:
                    byte precision, scale;
                    return TryGetPrecisionAndScale(edmType, out precision, out scale)
                        ? TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"], precision, scale)
                        : TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"], 18, 2);
                case PrimitiveTypeKind.String:
                    int? length = GetMaxLength(edmType);
                    if (!length.HasValue || length.Value > MaxVarcharLength)
                    {
                        return Store("text");
                    }

                    bool fixedLength = GetFacet(edmType, FixedLengthFacetName) as bool? == true;
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType[fixedLength ? "bpchar" : "varchar"], true, fixedLength, length.Value);
                case PrimitiveTypeKind.Binary:
                    return Store("bytea");
                case PrimitiveTypeKind.DateTime:
                    return Store("timestamp");
                case PrimitiveTypeKind.DateTimeOffset:
                    return Store("timestamptz");
                case PrimitiveTypeKind.Time:
                    return Store("time");
                case PrimitiveTypeKind.Guid:
                    return Store("uuid");
                default:
                    throw new NotSupportedException($"The Npgsql provider cannot store the type '{primitive.PrimitiveTypeKind}'.");
            }
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = LikeEscapeCharacter;
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            var escaped = new StringBuilder(argument.Length);
            foreach (char c in argument)
            {
                if (c == '%' || c == '_' || c == LikeEscapeCharacter)
                {
                    escaped.Append(LikeEscapeCharacter);
                }

                escaped.Append(c);
            }

            return escaped.ToString();
        }

        public override bool SupportsInExpression()
        {
            return true;
        }

        private TypeUsage Store(string storeTypeName)
        {
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[storeTypeName]);
        }

        internal static object GetFacet(TypeUsage type, string facetName)
        {
            Facet facet;
            if (type.Facets.TryGetValue(facetName, false, out facet) && facet.Value != null && !facet.IsUnbounded)
            {
                return facet.Value;
            }

            return null;
        }

        internal static int? GetMaxLength(TypeUsage type)
        {
            return GetFacet(type, MaxLengthFacetName) as int?;
        }

        internal static bool TryGetPrecisionAndScale(TypeUsage type, out byte precision, out byte scale)
        {
            var p = GetFacet(type, PrecisionFacetName) as byte?;
            var s = GetFacet(type, ScaleFacetName) as byte?;
            precision = p ?? 0;
            scale = s ?? 0;
            return p.HasValue;
        }
    }
}
