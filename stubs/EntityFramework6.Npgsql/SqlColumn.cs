// Stands in for the EntityFramework6.Npgsql package (not served): one column of a generated SELECT, named by
// the path of properties that leads to it in the element type of the command tree.
namespace Npgsql
{
    internal sealed class SqlColumn
    {
        public SqlColumn(string[] path, string alias)
        {
            Path = path;
            Alias = alias;
        }

        /// <summary>The property names from the row down to this column; empty for a primitive row.</summary>
        public string[] Path { get; }

        /// <summary>The column's name in the SELECT list.</summary>
        public string Alias { get; }
    }
}
