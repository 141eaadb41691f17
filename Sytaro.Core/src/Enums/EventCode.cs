/*
 * Value-type event code record. default(EventCode) has zero numbers and a null name, and equality
 * compares field by field, which EventCodeHelper uses to detect a failed lookup.
 */
using System.Runtime.Serialization;

namespace Sytaro.Core.Enums
{
    public struct EventCode
    {
        [DataMember]
        public int EventCodeId { get; set; }
        [DataMember]
        public int EventCodeNumber { get; set; }
        [DataMember]
        public EventCodeType EventCodeType { get; set; }
        [DataMember]
        public string EventCodeName { get; set; }
        [DataMember]
        public EventSourceType EventSourceType { get; set; }
    }
}
