// Part of the stand-in for Swashbuckle (the package is not served): the summaries of a compiler's XML documentation
// file, for the operations, definitions and properties of the document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Swashbuckle.Swagger
{
    public class XmlComments
    {
        private readonly Dictionary<string, string> _summaries = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>Reads the file now; a missing file throws.</summary>
        public void Include(string path)
        {
            foreach (var member in XDocument.Load(path).Descendants("member"))
            {
                var summary = member.Element("summary");
                if (summary != null)
                    _summaries[(string)member.Attribute("name")] = Regex.Replace(string.Concat(summary.Nodes()).Trim(), @"\s+", " ");
            }
        }

        public string MethodSummary(MethodInfo method)
        {
            var parameters = method.GetParameters().Select(p => p.ParameterType.FullName?.Replace('+', '.')).ToList();
            var name = "M:" + method.DeclaringType.FullName.Replace('+', '.') + "." + method.Name
                + (parameters.Count > 0 ? "(" + string.Join(",", parameters) + ")" : string.Empty);
            return Find(name);
        }

        public string TypeSummary(Type type)
        {
            return Find("T:" + type.FullName?.Replace('+', '.'));
        }

        public string PropertySummary(PropertyInfo property)
        {
            return Find("P:" + property.DeclaringType.FullName?.Replace('+', '.') + "." + property.Name);
        }

        private string Find(string name)
        {
            return _summaries.TryGetValue(name, out var summary) ? summary : null;
        }
    }
}
