/*
 * Field attribute listing TriggerType values; AllowMultiple lets a field carry several instances,
 * each with its own array, and single values are wrapped in one-element arrays.
 */
using System;

namespace Sytaro.Core.Enums
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class TriggerTypeAttribute : Attribute
    {
        public readonly TriggerType[] TriggerType;

        public TriggerTypeAttribute(TriggerType[] triggerType)
        {
            TriggerType = triggerType;
        }

        public TriggerTypeAttribute(TriggerType triggerType)
        {
            TriggerType = new TriggerType[] { triggerType };
        }
    }
}
