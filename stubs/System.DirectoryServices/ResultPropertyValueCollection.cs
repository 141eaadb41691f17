// Stand-in for System.DirectoryServices.ResultPropertyValueCollection (Windows ADSI): the values
// of one attribute. Only the members the project calls.
namespace System.DirectoryServices
{
    public class ResultPropertyValueCollection
    {
        private readonly object[] _values;

        internal ResultPropertyValueCollection(object[] values)
        {
            _values = values;
        }

        public int Count => _values.Length;

        public object this[int index] => _values[index];
    }
}
