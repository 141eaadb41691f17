using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Simple Serializable Key Value Pair type with Guid
    /// </summary>
    [Serializable]
    [DataContract]
    public class SimpleGuidKeyValuePair
    {
        /// <summary>
        /// DataContract and Serializable make this usable both with WCF-style serializers and with
        /// binary serialization.
        /// </summary>
        [DataMember]
        public Guid Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
