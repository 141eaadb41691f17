// Stands in for the EntityFramework6.Npgsql package (not served): the SQL of a scalar expression, or of each
// column of a row-valued one (a whole entity, a joined row).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Npgsql
{
    internal sealed class SqlValue
    {
        private SqlValue(string scalar, List<KeyValuePair<string[], string>> fields)
        {
            Scalar = scalar;
            Fields = fields;
        }

        public string Scalar { get; }

        /// <summary>For a row value: each column's path below the row and its SQL.</summary>
        public List<KeyValuePair<string[], string>> Fields { get; }

        public bool IsScalar => Fields == null;

        public static SqlValue Of(string scalar)
        {
            return new SqlValue(scalar, null);
        }

        public static SqlValue Row(List<KeyValuePair<string[], string>> fields)
        {
            // A row reached down to its one primitive column is that column.
            if (fields.Count == 1 && fields[0].Key.Length == 0)
            {
                return Of(fields[0].Value);
            }

            return new SqlValue(null, fields);
        }

        /// <summary>The value of one property of this row.</summary>
        public SqlValue Member(string name)
        {
            if (IsScalar)
            {
                throw new NotSupportedException($"The Npgsql provider cannot read the member '{name}' of a scalar value.");
            }

            var fields = Fields.Where(f => f.Key.Length > 0 && f.Key[0] == name)
                .Select(f => new KeyValuePair<string[], string>(f.Key.Skip(1).ToArray(), f.Value))
                .ToList();
            if (fields.Count == 0)
            {
                throw new InvalidOperationException($"The Npgsql provider found no column for the member '{name}'.");
            }

            return Row(fields);
        }

        /// <summary>The columns of this value, each with its path below the value.</summary>
        public IEnumerable<KeyValuePair<string[], string>> Flatten()
        {
            return IsScalar ? new[] { new KeyValuePair<string[], string>(new string[0], Scalar) } : (IEnumerable<KeyValuePair<string[], string>>)Fields;
        }
    }
}
