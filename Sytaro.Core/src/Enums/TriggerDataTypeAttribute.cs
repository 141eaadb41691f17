/*
 * Field attribute listing TriggerDataType values, one instance per field; the array constructor
 * stores the passed array, and the single-value constructor wraps its argument in a one-element
 * array.
 */
using System;

namespace Sytaro.Core.Enums
{
    [AttributeUsage(AttributeTargets.Field)]
    public class TriggerDataTypeAttribute : Attribute
    {
        public readonly TriggerDataType[] TriggerDataType;
        public TriggerDataTypeAttribute(TriggerDataType[] triggerDataType)
        {
            TriggerDataType = triggerDataType;
        }
        public TriggerDataTypeAttribute(TriggerDataType triggerDataType)
        {
            TriggerDataType = new TriggerDataType[] { triggerDataType };
        }
    }
}
