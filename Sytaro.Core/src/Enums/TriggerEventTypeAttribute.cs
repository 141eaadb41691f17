using System;

namespace Sytaro.Core.Enums
{
    /// <summary>
    /// This class is used as an attribute for TriggerEventType enums. Each enum must have an attribute definied.
    /// The reason that this is done instead of TriggerType/TriggerDataType lookup, it makes it easier to define TriggerDataType
    /// without programmer error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class TriggerEventTypeAttribute : Attribute
    {
        /// <summary>
        /// Exposed as a property, so IsOfAttributeType can match it. AllowMultiple lets one member
        /// carry several of these.
        /// </summary>
        public TriggerEventType TriggerEventType { get; set; }

        public TriggerEventTypeAttribute(TriggerEventType triggerEventType)
        {
            TriggerEventType = triggerEventType;
        }
    }
}
