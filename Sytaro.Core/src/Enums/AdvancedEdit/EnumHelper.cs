/*
 * Reflection extensions that read attributes placed on an enum member. Each finds the member by
 * the name ToString returns, so the value must be a single defined member; otherwise GetMember
 * returns an empty array and indexing it throws. IsOfAttributeType builds on
 * GetAttributeArrayOfType.
 */
using System;

namespace Sytaro.Core.Enums.AdvancedEdit
{
    public static class EnumHelper
    {
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
        {
            var type = enumVal.GetType();
            var memberInfos = type.GetMember(enumVal.ToString());
            var attributes = memberInfos[0].GetCustomAttributes(typeof(T), false);
            // Returns the first matching attribute when there are several, or null when there are
            // none.
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }

        public static T[] GetAttributeArrayOfType<T>(this Enum enumVal) where T : Attribute
        {
            var type = enumVal.GetType();
            var memberInfos = type.GetMember(enumVal.ToString());
            var attributes = memberInfos[0].GetCustomAttributes(typeof(T), false);
            return (T[])attributes;
        }

        public static bool IsOfAttributeType<T>(this Enum enumVal, Enum containsThisEnum) where T : Attribute
        {
            bool found = false;
            var attributes = GetAttributeArrayOfType<T>(enumVal);
            foreach (var attribute in attributes)
            {
                foreach (var property in attribute.GetType().GetProperties())
                {
                    // Only properties declared in the same namespace as the probe enum's type are
                    // compared, by string form. Once any property matches, the result stays true.
                    if (property.DeclaringType.Namespace == containsThisEnum.GetType().Namespace)
                    {
                        if (containsThisEnum.ToString() == property.GetValue(attribute, null).ToString())
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }
            return found;
        }
    }
}
