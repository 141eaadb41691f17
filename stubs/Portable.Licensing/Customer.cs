// Stand-in for Portable.Licensing's Customer (the package is not served): the licence holder, the
// Customer element of the licence file.
using System.Xml.Linq;

namespace Portable.Licensing
{
    public class Customer
    {
        private readonly XElement _element;

        internal Customer(XElement element)
        {
            _element = element;
        }

        public string Name => _element?.Element("Name")?.Value;

        public string Company => _element?.Element("Company")?.Value;

        public string Email => _element?.Element("Email")?.Value;
    }
}
