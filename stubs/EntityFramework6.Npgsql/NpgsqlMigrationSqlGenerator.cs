// Stands in for the EntityFramework6.Npgsql package (not served): turns Entity Framework migration operations
// into PostgreSQL DDL.
//
// PostgreSQL keeps index names per schema, while migrations name indexes per table ("IX_DoorId" on several
// tables), so an index is created as "<table>_<name>" and carries its migrations name as its comment;
// dropping and renaming find it by table and comment.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;
using System.Text;

namespace Npgsql
{
    public class NpgsqlMigrationSqlGenerator : MigrationSqlGenerator
    {
        private List<MigrationStatement> _statements;

        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            ProviderManifest = NpgsqlServices.Instance.GetProviderManifest(providerManifestToken);
            _statements = new List<MigrationStatement>();
            foreach (var operation in migrationOperations)
            {
                Generate(operation);
            }

            return _statements;
        }

        private void Generate(MigrationOperation operation)
        {
            switch (operation)
            {
                case CreateTableOperation createTable:
                    GenerateCreateTable(createTable);
                    break;
                case DropTableOperation dropTable:
                    Add("DROP TABLE " + SqlText.QuoteName(dropTable.Name));
                    break;
                case RenameTableOperation renameTable:
                    string newSchema, newTable;
                    SqlText.SplitName(renameTable.NewName, out newSchema, out newTable);
                    Add("ALTER TABLE " + SqlText.QuoteName(renameTable.Name) + " RENAME TO " + SqlText.Quote(newTable));
                    break;
                case MoveTableOperation moveTable:
                    Add("CREATE SCHEMA IF NOT EXISTS " + SqlText.Quote(moveTable.NewSchema));
                    Add("ALTER TABLE " + SqlText.QuoteName(moveTable.Name) + " SET SCHEMA " + SqlText.Quote(moveTable.NewSchema));
                    break;
                case AddColumnOperation addColumn:
                    GenerateAddColumn(addColumn);
                    break;
                case DropColumnOperation dropColumn:
                    Add("ALTER TABLE " + SqlText.QuoteName(dropColumn.Table) + " DROP COLUMN " + SqlText.Quote(dropColumn.Name));
                    break;
                case AlterColumnOperation alterColumn:
                    GenerateAlterColumn(alterColumn);
                    break;
                case RenameColumnOperation renameColumn:
                    Add("ALTER TABLE " + SqlText.QuoteName(renameColumn.Table) + " RENAME COLUMN " + SqlText.Quote(renameColumn.Name) + " TO " + SqlText.Quote(renameColumn.NewName));
                    break;
                case AddPrimaryKeyOperation addPrimaryKey:
                    Add("ALTER TABLE " + SqlText.QuoteName(addPrimaryKey.Table) + " ADD " + PrimaryKey(addPrimaryKey));
                    break;
                case DropPrimaryKeyOperation dropPrimaryKey:
                    Add("ALTER TABLE " + SqlText.QuoteName(dropPrimaryKey.Table) + " DROP CONSTRAINT " + SqlText.Quote(SqlText.Shorten(dropPrimaryKey.Name)));
                    break;
                case AddForeignKeyOperation addForeignKey:
                    Add("ALTER TABLE " + SqlText.QuoteName(addForeignKey.DependentTable)
                        + " ADD CONSTRAINT " + SqlText.Quote(SqlText.Shorten(addForeignKey.Name))
                        + " FOREIGN KEY (" + Columns(addForeignKey.DependentColumns) + ")"
                        + " REFERENCES " + SqlText.QuoteName(addForeignKey.PrincipalTable) + " (" + Columns(addForeignKey.PrincipalColumns) + ")"
                        + (addForeignKey.CascadeDelete ? " ON DELETE CASCADE" : string.Empty));
                    break;
                case DropForeignKeyOperation dropForeignKey:
                    Add("ALTER TABLE " + SqlText.QuoteName(dropForeignKey.DependentTable) + " DROP CONSTRAINT " + SqlText.Quote(SqlText.Shorten(dropForeignKey.Name)));
                    break;
                case CreateIndexOperation createIndex:
                    GenerateCreateIndex(createIndex);
                    break;
                case DropIndexOperation dropIndex:
                    Add(FindIndex(dropIndex.Table, dropIndex.Name, "EXECUTE format('DROP INDEX %I.%I', s, n);"));
                    break;
                case RenameIndexOperation renameIndex:
                    Add(FindIndex(renameIndex.Table, renameIndex.Name,
                        "EXECUTE format('ALTER INDEX %I.%I RENAME TO %I', s, n, " + SqlText.QuoteString(IndexName(renameIndex.Table, renameIndex.NewName)) + "); "
                        + "EXECUTE format('COMMENT ON INDEX %I.%I IS %L', s, " + SqlText.QuoteString(IndexName(renameIndex.Table, renameIndex.NewName)) + ", " + SqlText.QuoteString(renameIndex.NewName) + ");"));
                    break;
                case SqlOperation sql:
                    _statements.Add(new MigrationStatement { Sql = sql.Sql, SuppressTransaction = sql.SuppressTransaction });
                    break;
                case HistoryOperation history:
                    foreach (var commandTree in history.CommandTrees)
                    {
                        Add(new NpgsqlSqlGenerator(constantsAsParameters: false).Generate(commandTree));
                    }

                    break;
                case AlterTableOperation _:
                    // Carries only annotations, which PostgreSQL has no use for.
                    break;
                default:
                    throw new NotSupportedException($"The Npgsql provider cannot migrate with '{operation.GetType().Name}'.");
            }
        }

        private void GenerateCreateTable(CreateTableOperation createTable)
        {
            string schema, table;
            SqlText.SplitName(createTable.Name, out schema, out table);
            Add("CREATE SCHEMA IF NOT EXISTS " + SqlText.Quote(schema));

            var parts = createTable.Columns.Select(Column).ToList();
            if (createTable.PrimaryKey != null)
            {
                parts.Add(PrimaryKey(createTable.PrimaryKey));
            }

            Add("CREATE TABLE " + SqlText.QuoteName(createTable.Name) + " (" + string.Join(", ", parts) + ")");
        }

        private void GenerateAddColumn(AddColumnOperation addColumn)
        {
            var column = addColumn.Column;

            // Rows already in the table need a value for a new column that may not be null.
            if (column.IsNullable == false && column.DefaultValue == null && string.IsNullOrWhiteSpace(column.DefaultValueSql)
                && !column.IsIdentity && !column.IsTimestamp)
            {
                column.DefaultValue = column.Type == PrimitiveTypeKind.Binary ? new byte[0]
                    : column.Type == PrimitiveTypeKind.String ? string.Empty
                    : column.ClrDefaultValue;
            }

            Add("ALTER TABLE " + SqlText.QuoteName(addColumn.Table) + " ADD " + Column(column));
        }

        private void GenerateAlterColumn(AlterColumnOperation alterColumn)
        {
            var column = alterColumn.Column;
            string prefix = "ALTER TABLE " + SqlText.QuoteName(alterColumn.Table) + " ALTER COLUMN " + SqlText.Quote(column.Name);
            string type = ColumnType(column);
            if (!column.IsIdentity)
            {
                Add(prefix + " DROP DEFAULT");
            }

            Add(prefix + " TYPE " + type + " USING " + SqlText.Quote(column.Name) + "::" + type);
            Add(prefix + (column.IsNullable == false ? " SET NOT NULL" : " DROP NOT NULL"));
            string defaultValue = Default(column);
            if (defaultValue != null)
            {
                Add(prefix + " SET DEFAULT " + defaultValue);
            }
        }

        private void GenerateCreateIndex(CreateIndexOperation createIndex)
        {
            string schema, table;
            SqlText.SplitName(createIndex.Table, out schema, out table);
            string name = IndexName(createIndex.Table, createIndex.Name);
            Add("CREATE " + (createIndex.IsUnique ? "UNIQUE " : string.Empty) + "INDEX " + SqlText.Quote(name)
                + " ON " + SqlText.QuoteName(createIndex.Table) + " (" + Columns(createIndex.Columns) + ")");
            Add("COMMENT ON INDEX " + SqlText.Quote(schema) + "." + SqlText.Quote(name) + " IS " + SqlText.QuoteString(createIndex.Name));
        }

        private static string IndexName(string table, string name)
        {
            string schema, tableName;
            SqlText.SplitName(table, out schema, out tableName);
            return SqlText.Shorten(tableName + "_" + name);
        }

        /// <summary>Runs <paramref name="action"/> with s and n set to the schema and name of the index that
        /// carries the migrations name <paramref name="name"/> on <paramref name="table"/>.</summary>
        private static string FindIndex(string table, string name, string action)
        {
            string schema, tableName;
            SqlText.SplitName(table, out schema, out tableName);
            return "DO $$DECLARE s text := " + SqlText.QuoteString(schema) + "; n text; BEGIN "
                + "SELECT i.relname INTO n FROM pg_index x JOIN pg_class i ON i.oid = x.indexrelid JOIN pg_class t ON t.oid = x.indrelid "
                + "JOIN pg_namespace ns ON ns.oid = t.relnamespace "
                + "WHERE ns.nspname = s AND t.relname = " + SqlText.QuoteString(tableName) + " AND obj_description(i.oid, 'pg_class') = " + SqlText.QuoteString(name) + "; "
                + "IF n IS NULL THEN RAISE EXCEPTION 'Index % on table % does not exist', " + SqlText.QuoteString(name) + ", " + SqlText.QuoteString(table) + "; END IF; "
                + action + " END$$";
        }

        private string Column(ColumnModel column)
        {
            var sql = new StringBuilder(SqlText.Quote(column.Name)).Append(" ").Append(ColumnType(column));
            if (column.IsIdentity && column.Type != PrimitiveTypeKind.Guid)
            {
                sql.Append(" GENERATED BY DEFAULT AS IDENTITY");
            }

            if (column.IsNullable == false)
            {
                sql.Append(" NOT NULL");
            }

            string defaultValue = Default(column);
            if (defaultValue != null)
            {
                sql.Append(" DEFAULT ").Append(defaultValue);
            }

            return sql.ToString();
        }

        private static string Default(ColumnModel column)
        {
            if (!string.IsNullOrWhiteSpace(column.DefaultValueSql))
            {
                return column.DefaultValueSql;
            }

            if (column.DefaultValue != null)
            {
                return SqlText.Literal(column.DefaultValue);
            }

            // A Guid key the store generates.
            return column.IsIdentity && column.Type == PrimitiveTypeKind.Guid ? "gen_random_uuid()" : null;
        }

        private static string ColumnType(ColumnModel column)
        {
            switch (column.Type)
            {
                case PrimitiveTypeKind.String:
                    if (column.MaxLength.HasValue && column.MaxLength.Value <= 10485760)
                    {
                        return (column.IsFixedLength == true ? "char(" : "varchar(") + column.MaxLength.Value + ")";
                    }

                    return "text";
                case PrimitiveTypeKind.Decimal:
                    return "numeric(" + (column.Precision ?? 18) + "," + (column.Scale ?? 2) + ")";
                case PrimitiveTypeKind.DateTime:
                case PrimitiveTypeKind.DateTimeOffset:
                case PrimitiveTypeKind.Time:
                    string type = SqlText.TypeName(column.Type);
                    return column.Precision.HasValue ? type + "(" + Math.Min((int)column.Precision.Value, 6) + ")" : type;
                default:
                    return SqlText.TypeName(column.Type);
            }
        }

        private static string PrimaryKey(PrimaryKeyOperation primaryKey)
        {
            return "CONSTRAINT " + SqlText.Quote(SqlText.Shorten(primaryKey.Name)) + " PRIMARY KEY (" + Columns(primaryKey.Columns) + ")";
        }

        private static string Columns(IEnumerable<string> columns)
        {
            return string.Join(", ", columns.Select(SqlText.Quote));
        }

        private void Add(string sql)
        {
            _statements.Add(new MigrationStatement { Sql = sql });
        }
    }
}
