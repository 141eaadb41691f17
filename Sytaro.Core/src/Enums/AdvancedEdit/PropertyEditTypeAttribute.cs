/*
 * Field attribute carrying one or more PropertyEditType values; the array constructor keeps the
 * given array reference, while the single-value constructor wraps its argument in a one-element
 * array.
 */
using System;

namespace Sytaro.Core.Enums.AdvancedEdit
{
    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyEditTypeAttribute : Attribute
    {
        public readonly PropertyEditType[] PropertyEditType;

        public PropertyEditTypeAttribute(PropertyEditType[] propertyEditType)
        {
            PropertyEditType = propertyEditType;
        }

        public PropertyEditTypeAttribute(PropertyEditType propertyEditType)
        {
            PropertyEditType = new PropertyEditType[] { propertyEditType };
        }
    }
}
