// Stand-in for Portable.Licensing's LicenseAttributes (the package is not served): the named values
// of a licence, such as its product features (<Feature name="...">value</Feature>).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Portable.Licensing
{
    public class LicenseAttributes
    {
        private readonly XElement _element;

        internal LicenseAttributes(XElement element)
        {
            _element = element;
        }

        public IDictionary<string, string> GetAll()
        {
            var values = new Dictionary<string, string>();
            if (_element == null)
                return values;
            foreach (var child in _element.Elements())
            {
                var name = (string)child.Attribute("name");
                if (name != null)
                    values[name] = child.Value;
            }
            return values;
        }
    }
}
