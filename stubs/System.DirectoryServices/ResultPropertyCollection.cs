// Stand-in for System.DirectoryServices.ResultPropertyCollection (Windows ADSI): attribute name
// (any case) to values; an attribute the entry lacks reads as an empty collection. Only the
// members the project calls.
using System.Collections.Generic;

namespace System.DirectoryServices
{
    public class ResultPropertyCollection
    {
        private readonly Dictionary<string, ResultPropertyValueCollection> _properties =
            new Dictionary<string, ResultPropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        public ResultPropertyValueCollection this[string name] =>
            _properties.TryGetValue(name, out var values) ? values : new ResultPropertyValueCollection(new object[0]);

        public bool Contains(string propertyName)
        {
            return _properties.ContainsKey(propertyName);
        }

        internal void Add(string name, object[] values)
        {
            _properties[name.ToLowerInvariant()] = new ResultPropertyValueCollection(values);
        }
    }
}
