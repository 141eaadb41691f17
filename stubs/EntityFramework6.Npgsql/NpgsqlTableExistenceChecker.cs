// Stands in for the EntityFramework6.Npgsql package (not served): lets Entity Framework's database
// initializers see whether a model's tables are already in a PostgreSQL database, so a context whose tables
// are missing from an existing database still gets them created.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Npgsql
{
    internal sealed class NpgsqlTableExistenceChecker : TableExistenceChecker
    {
        public override bool AnyModelTableExistsInDatabase(ObjectContext context, DbConnection connection, IEnumerable<EntitySet> modelTables, string edmMetadataContextTableName)
        {
            var existing = new HashSet<string>(StringComparer.Ordinal);
            bool opened = connection.State != ConnectionState.Open;
            if (opened)
            {
                connection.Open();
            }

            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT table_schema || '.' || table_name FROM information_schema.tables";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            existing.Add(reader.GetString(0));
                        }
                    }
                }
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }

            return modelTables.Any(t => GetTableName(t) != edmMetadataContextTableName && existing.Contains((t.Schema ?? "dbo") + "." + GetTableName(t)));
        }
    }
}
