using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Simple Serializable Key Value Pair type
    /// </summary>
    [Serializable]
    [DataContract]
    public class SimpleKeyValuePair
    {
        /// <summary>
        /// Integer-keyed counterpart of SimpleGuidKeyValuePair, for lookups keyed by database ids.
        /// </summary>
        [DataMember]
        public int Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
