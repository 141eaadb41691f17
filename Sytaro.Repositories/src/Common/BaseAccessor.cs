/*
 * Keeps one CommonModelContext per accessor, set up so related data loads only when a query asks
 * for it, plus an optional database transaction on that context. Derived accessors reach both
 * through internal properties, and a second accessor can share them by copying those properties.
 */
using Sytaro.Data.Contexts;
using System.Data.Entity;

namespace Sytaro.Repositories.Common
{
    public abstract class BaseAccessor
        : System.IDisposable
    {
        private CommonModelContext _context;
        private DbContextTransaction _transaction = null;

        /// <summary>
        /// With lazy loading and proxy creation off, navigation properties stay empty unless the
        /// query includes them.
        /// </summary>
        public BaseAccessor()
        {
            _context = new CommonModelContext();
            _context.Configuration.LazyLoadingEnabled = false;
            _context.Configuration.ProxyCreationEnabled = false;
            _context.Configuration.AutoDetectChangesEnabled = true;
        }

        internal DbContextTransaction Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        internal CommonModelContext DataContext
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// A previous transaction is disposed first, so only the latest one stays open.
        /// </summary>
        public void BeginTransaction()
        {
            if (_transaction != null)
                _transaction.Dispose();

            _transaction = DataContext.Database.BeginTransaction();
        }

        /// <summary>
        /// Commit and rollback do nothing when BeginTransaction has not been called.
        /// </summary>
        public void CommitTransaction()
        {
            if (_transaction != null)
                _transaction.Commit();
        }

        public void RollbackTransaction()
        {
            if (_transaction != null)
                _transaction.Rollback();
        }

        #region IDisposable methods

        /// <summary>
        /// Nulling the field makes a repeat call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_context != null)
            {
                _context.Dispose();
                _context = null;
            }
        }

        #endregion
    }
}
