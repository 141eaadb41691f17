// Stands in for the EntityFramework6.Npgsql package (not served): a table or a SELECT made from a relational
// expression of a command tree, with the columns it gives and the ordering it carries.
using System.Collections.Generic;

namespace Npgsql
{
    internal sealed class SqlRelation
    {
        public SqlRelation(string from, List<SqlColumn> columns, List<SqlOrderKey> order = null)
        {
            From = from;
            Columns = columns;
            Order = order ?? new List<SqlOrderKey>();
        }

        /// <summary>A quoted table name, or a parenthesised SELECT.</summary>
        public string From { get; }

        public List<SqlColumn> Columns { get; }

        /// <summary>
        /// Extra columns of the SELECT that hold the sort keys of an ordering below, outermost first.
        /// Each enclosing SELECT passes them on, so the outermost one can still order by them.
        /// </summary>
        public List<SqlOrderKey> Order { get; }
    }
}
