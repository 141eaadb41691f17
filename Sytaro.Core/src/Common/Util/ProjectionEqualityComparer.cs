using System;
using System.Collections.Generic;

namespace Sytaro.Core.Common.Util
{
    /// <summary>
    /// Compares items by a key taken from each, e.g. Distinct over entities by their id.
    /// </summary>
    public sealed class ProjectionEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equals;
        private readonly Func<T, int> _getHashCode;

        private ProjectionEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            _equals = equals;
            _getHashCode = getHashCode;
        }

        public static ProjectionEqualityComparer<T> Create<TKey>(Func<T, TKey> projection)
        {
            var keys = EqualityComparer<TKey>.Default;
            return new ProjectionEqualityComparer<T>((x, y) => keys.Equals(projection(x), projection(y)), x => keys.GetHashCode(projection(x)));
        }

        public bool Equals(T x, T y)
        {
            return _equals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return _getHashCode(obj);
        }
    }
}
