using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Sytaro.Client.Entities.Util
{
    /// <summary>
    /// Equality over what crosses the wire: two entities are equal when their data members are,
    /// looking into data members that are entities or lists themselves. Client-only members do not
    /// count.
    /// </summary>
    public class DataMemberComparer<T> : IEqualityComparer<T>
    {
        public bool Equals(T x, T y) => ValuesEqual(x, y);

        /// <summary>
        /// Only the type takes part, so equal entities always share a hash code.
        /// </summary>
        public int GetHashCode(T obj) => obj == null ? 0 : obj.GetType().GetHashCode();

        private static bool ValuesEqual(object x, object y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null || x.GetType() != y.GetType()) return false;

            var type = x.GetType();
            if (type.IsDefined(typeof(DataContractAttribute), false) && !type.IsEnum)
            {
                return DataMembers(type).All(p => ValuesEqual(p.GetValue(x), p.GetValue(y)));
            }

            if (x is IEnumerable xs && !(x is string))
            {
                var left = xs.Cast<object>().ToList();
                var right = ((IEnumerable)y).Cast<object>().ToList();
                return left.Count == right.Count && left.Zip(right, ValuesEqual).All(e => e);
            }

            return x.Equals(y);
        }

        private static IEnumerable<PropertyInfo> DataMembers(Type type) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.IsDefined(typeof(DataMemberAttribute), true) && p.GetIndexParameters().Length == 0);
    }
}
