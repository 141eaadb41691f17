using System.Data.Entity;
using System.Linq;

namespace Sytaro.Data.Migrations
{
    public static class DbSetExtensions
    {
        /// <summary>
        /// Adds the entity only while the set holds no row at all, so a seed that runs on every start
        /// creates a single-row table's row once.
        /// </summary>
        public static T AddIfNotExists<T>(this DbSet<T> dbSet, T entity) where T : class
        {
            return dbSet.Any() ? null : dbSet.Add(entity);
        }
    }
}
