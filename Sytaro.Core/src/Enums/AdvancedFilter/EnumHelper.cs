/*
 * Returns the first attribute of type T on a defined enum member, or null; an undefined value
 * makes GetMember return nothing, and indexing that result throws.
 */
using System;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    public static class EnumHelper
    {
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
        {
            var type = enumVal.GetType();
            var memberInfos = type.GetMember(enumVal.ToString());
            var attributes = memberInfos[0].GetCustomAttributes(typeof(T), false);
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }
    }
}
