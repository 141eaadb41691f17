/*
 * Field attribute holding one or more PropertySearchType values.
 */
using System;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    [AttributeUsage(AttributeTargets.Field)]
    public class PropertySearchTypeAttribute : Attribute
    {
        public readonly PropertySearchType[] PropertySearchType;
        /// <summary>
        /// Given one argument, C# picks the non-params constructor below; given none, this
        /// constructor runs and stores an empty array.
        /// </summary>
        public PropertySearchTypeAttribute(params PropertySearchType[] propertySearchType)
        {
            PropertySearchType = propertySearchType;
        }
        public PropertySearchTypeAttribute(PropertySearchType propertySearchType)
        {
            PropertySearchType = new PropertySearchType[] { propertySearchType };
        }
    }
}
