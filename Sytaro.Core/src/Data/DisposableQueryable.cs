using System;
using System.Linq;

namespace Sytaro.Core.Data
{
    /// <summary>
    /// A query over a context that stays open until this is disposed, so the caller can compose,
    /// count and page the query before it runs.
    /// </summary>
    public class DisposableQueryable<T> : IDisposable
    {
        private readonly IDisposable _context;

        public DisposableQueryable(IDisposable context, IQueryable<T> queryable)
        {
            _context = context;
            Queryable = queryable;
        }

        public IQueryable<T> Queryable { get; }

        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
