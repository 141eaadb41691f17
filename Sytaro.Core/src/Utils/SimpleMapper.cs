/*
 * Copies public property values from one object onto another by matching names, using both
 * objects' runtime types rather than T and U. A null source or destination throws at GetType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sytaro.Core.Utils
{
    public static class SimpleMapper
    {
        public static void PropertyMap<T, U>(T source, U destination)
            where T : class, new()
            where U : class, new()
        {
            var sourceProperties = source.GetType().GetProperties().ToList();
            var destinationProperties = destination.GetType().GetProperties().ToList();
            foreach (var sourceProperty in sourceProperties)
            {
                // A property named EntityName is never copied.
                if (sourceProperty.Name == "EntityName") continue;
                var destinationProperty = destinationProperties.Find(item => item.Name == sourceProperty.Name);

                if (destinationProperty != null)
                {
                    // An ArgumentException, such as for a missing setter or mismatched types,
                    // skips only that property. Example: an int Id copied to a string Id throws
                    // here, and the destination Id stays unchanged.
                    try
                    {
                        object value = sourceProperty.GetValue(source, null);
                        destinationProperty.SetValue(destination, value, null);
                    }
                    catch (ArgumentException)
                    { }
                }
            }
        }

        private static bool IsPropertyACollection(this Type type)
        {
            return !typeof(string).Equals(type) && typeof(IEnumerable).IsAssignableFrom(type);
        }
    }
}
