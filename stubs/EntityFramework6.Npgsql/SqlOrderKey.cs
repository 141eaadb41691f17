// Stands in for the EntityFramework6.Npgsql package (not served): a sort key carried as an extra column.
namespace Npgsql
{
    internal sealed class SqlOrderKey
    {
        public SqlOrderKey(string alias, bool descending)
        {
            Alias = alias;
            Descending = descending;
        }

        public string Alias { get; }

        public bool Descending { get; }

        /// <summary>Nulls sort first going up and last going down, as on SQL Server.</summary>
        public string Direction => Descending ? "DESC NULLS LAST" : "ASC NULLS FIRST";
    }
}
