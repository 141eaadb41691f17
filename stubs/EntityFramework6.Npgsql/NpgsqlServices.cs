// Stands in for the EntityFramework6.Npgsql package (not served): the Entity Framework 6 provider for
// PostgreSQL over Npgsql, registered under the invariant name "Npgsql", e.g. in app.config:
//   <entityFramework><providers>
//     <provider invariantName="Npgsql" type="Npgsql.NpgsqlServices, EntityFramework6.Npgsql" />
//   </providers></entityFramework>
// with providerName="Npgsql" on the connection strings.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Sql;
using NpgsqlTypes;

namespace Npgsql
{
    public class NpgsqlServices : DbProviderServices
    {
        public const string ProviderInvariantName = "Npgsql";

        /// <summary>
        /// One manifest serves every PostgreSQL version this provider writes SQL for (10 and later), so the
        /// token does not depend on the server and models stored by migrations stay comparable.
        /// </summary>
        public const string ManifestToken = "PostgreSQL";

        private static readonly Lazy<NpgsqlProviderManifest> Manifest = new Lazy<NpgsqlProviderManifest>(() => new NpgsqlProviderManifest());

        public static NpgsqlServices Instance { get; } = new NpgsqlServices();

        public NpgsqlServices()
        {
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(() => new NpgsqlMigrationSqlGenerator(), ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<TableExistenceChecker>(new NpgsqlTableExistenceChecker(), ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<DbProviderFactory>(NpgsqlFactory.Instance, ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<IProviderInvariantName>(new NpgsqlProviderInvariantName(), NpgsqlFactory.Instance));
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var generator = new NpgsqlSqlGenerator(constantsAsParameters: !(commandTree is DbQueryCommandTree));
            var command = new NpgsqlCommand { CommandText = generator.Generate(commandTree) };
            foreach (var parameter in commandTree.Parameters)
            {
                command.Parameters.Add(CreateParameter(parameter.Key, parameter.Value, null));
            }

            command.Parameters.AddRange(generator.Parameters.ToArray());
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return ManifestToken;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return Manifest.Value;
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            parameter.Value = ToStoreValue(value);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            string database = new NpgsqlConnectionStringBuilder(connection.ConnectionString).Database;
            return Convert.ToInt32(RunOnMaintenanceDatabase(connection, commandTimeout, "SELECT COUNT(*) FROM pg_database WHERE datname = @name", database)) > 0;
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            string database = new NpgsqlConnectionStringBuilder(connection.ConnectionString).Database;
            RunOnMaintenanceDatabase(connection, commandTimeout, "CREATE DATABASE " + SqlText.Quote(database) + " ENCODING 'UTF8'", null);
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            NpgsqlConnection.ClearAllPools();
            string database = new NpgsqlConnectionStringBuilder(connection.ConnectionString).Database;
            RunOnMaintenanceDatabase(connection, commandTimeout, "DROP DATABASE " + SqlText.Quote(database), null);
        }

        /// <summary>
        /// Npgsql leaves the password out of an opened connection's ConnectionString, so copies of a
        /// connection are cloned from it, which keeps the credentials.
        /// </summary>
        public override DbConnection CloneDbConnection(DbConnection connection, DbProviderFactory factory)
        {
            return connection is NpgsqlConnection npgsqlConnection ? (DbConnection)((ICloneable)npgsqlConnection).Clone() : base.CloneDbConnection(connection, factory);
        }

        /// <summary>Creating, finding and dropping a database run from the "postgres" database of the same server.</summary>
        private static object RunOnMaintenanceDatabase(DbConnection connection, int? commandTimeout, string sql, string name)
        {
            var builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString) { Database = "postgres", Pooling = false };
            using (var maintenance = ((NpgsqlConnection)connection).CloneWith(builder.ConnectionString))
            using (var command = new NpgsqlCommand(sql, maintenance))
            {
                if (commandTimeout.HasValue)
                {
                    command.CommandTimeout = commandTimeout.Value;
                }

                if (name != null)
                {
                    command.Parameters.AddWithValue("name", name);
                }

                maintenance.Open();
                return command.ExecuteScalar();
            }
        }

        internal static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var kind = SqlText.PrimitiveOf(type).PrimitiveTypeKind;
            return new NpgsqlParameter(name, DbTypeOf(kind))
            {
                Direction = ParameterDirection.Input,
                Value = ToStoreValue(value) ?? DBNull.Value
            };
        }

        private static object ToStoreValue(object value)
        {
            return value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value;
        }

        private static NpgsqlDbType DbTypeOf(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return NpgsqlDbType.Boolean;
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return NpgsqlDbType.Smallint;
                case PrimitiveTypeKind.Int32: return NpgsqlDbType.Integer;
                case PrimitiveTypeKind.Int64: return NpgsqlDbType.Bigint;
                case PrimitiveTypeKind.Single: return NpgsqlDbType.Real;
                case PrimitiveTypeKind.Double: return NpgsqlDbType.Double;
                case PrimitiveTypeKind.Decimal: return NpgsqlDbType.Numeric;
                case PrimitiveTypeKind.String: return NpgsqlDbType.Text;
                case PrimitiveTypeKind.Binary: return NpgsqlDbType.Bytea;
                case PrimitiveTypeKind.DateTime: return NpgsqlDbType.Timestamp;
                case PrimitiveTypeKind.DateTimeOffset: return NpgsqlDbType.TimestampTz;
                case PrimitiveTypeKind.Time: return NpgsqlDbType.Time;
                case PrimitiveTypeKind.Guid: return NpgsqlDbType.Uuid;
                default: throw new NotSupportedException($"The Npgsql provider cannot pass a parameter of type '{kind}'.");
            }
        }
    }
}
