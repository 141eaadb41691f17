// Stands in for Swashbuckle's SchemaRegistry (the package is not served): the schema of a type; a class is described
// once under "definitions" and referred to from there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Swashbuckle.Swagger
{
    public class SchemaRegistry
    {
        private readonly bool _enumsAsStrings;
        private readonly bool _camelCaseEnums;
        private readonly XmlComments _comments;
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public SchemaRegistry(bool enumsAsStrings, bool camelCaseEnums, XmlComments comments)
        {
            _enumsAsStrings = enumsAsStrings;
            _camelCaseEnums = camelCaseEnums;
            _comments = comments;
        }

        public IDictionary<string, Schema> Definitions { get; } = new SortedDictionary<string, Schema>(StringComparer.Ordinal);

        public Schema GetOrRegister(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            var primitive = Primitive(type);
            if (primitive != null)
                return primitive;
            if (type.IsEnum)
            {
                var names = Enum.GetNames(type);
                return _enumsAsStrings
                    ? new Schema { type = "string", @enum = names.Select(name => (object)(_camelCaseEnums ? char.ToLowerInvariant(name[0]) + name.Substring(1) : name)).ToList() }
                    : new Schema { type = "integer", format = "int32", @enum = Enum.GetValues(type).Cast<object>().Select(value => (object)Convert.ToInt64(value)).ToList() };
            }
            var dictionary = type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            if (dictionary != null)
                return new Schema { type = "object", additionalProperties = GetOrRegister(dictionary.GetGenericArguments()[1]) };
            if (type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType()
                    : type.GetInterfaces().Concat(new[] { type }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).Select(i => i.GetGenericArguments()[0]).FirstOrDefault()
                    ?? typeof(object);
                return new Schema { type = "array", items = GetOrRegister(element) };
            }
            if (type == typeof(object) || type.Namespace == "Newtonsoft.Json.Linq")
                return new Schema { type = "object" };
            return new Schema { @ref = "#/definitions/" + Register(type) };
        }

        private string Register(Type type)
        {
            if (_names.TryGetValue(type, out var name))
                return name;
            name = type.IsGenericType
                ? type.Name.Substring(0, type.Name.IndexOf('`')) + "[" + string.Join(",", type.GetGenericArguments().Select(a => a.Name)) + "]"
                : type.Name;
            if (_names.ContainsValue(name))
                name = type.FullName;
            _names[type] = name;

            var schema = new Schema { type = "object", description = _comments?.TypeSummary(type), properties = new SortedDictionary<string, Schema>(StringComparer.Ordinal) };
            Definitions[name] = schema;
            var required = new List<string>();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.CanRead))
            {
                if (property.GetCustomAttribute<JsonIgnoreAttribute>() != null)
                    continue;
                var propertyName = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
                var propertySchema = GetOrRegister(property.PropertyType);
                var summary = _comments?.PropertySummary(property);
                if (summary != null && propertySchema.@ref == null)
                    propertySchema.description = summary;
                schema.properties[propertyName] = propertySchema;
                if (property.GetCustomAttribute<RequiredAttribute>() != null)
                    required.Add(propertyName);
            }
            if (required.Count > 0)
                schema.required = required;
            return name;
        }

        private static Schema Primitive(Type type)
        {
            if (type == typeof(string) || type == typeof(char) || type == typeof(TimeSpan) || type == typeof(Uri))
                return new Schema { type = "string" };
            if (type == typeof(bool))
                return new Schema { type = "boolean" };
            if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint))
                return new Schema { type = "integer", format = "int32" };
            if (type == typeof(long) || type == typeof(ulong))
                return new Schema { type = "integer", format = "int64" };
            if (type == typeof(float))
                return new Schema { type = "number", format = "float" };
            if (type == typeof(double) || type == typeof(decimal))
                return new Schema { type = "number", format = "double" };
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
                return new Schema { type = "string", format = "date-time" };
            if (type == typeof(Guid))
                return new Schema { type = "string", format = "uuid" };
            if (type == typeof(byte[]))
                return new Schema { type = "string", format = "byte" };
            return null;
        }
    }
}
