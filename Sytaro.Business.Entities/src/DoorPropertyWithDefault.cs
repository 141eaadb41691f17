/*
 * Pairs a local value with a fallback default and exposes the effective value as ComputedValue,
 * with IsDefault telling which one applied.
 */
using System;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
     [DataContract]
    public class  PropertyWithDefault<T,U>
    {
         public PropertyWithDefault(T localTime,U defaultTime)
        {
            LocalValue = localTime;
            DefaultValue = defaultTime;
            // A local value equal to default(T) counts as unset, so (0, 30) with T as int gives
            // ComputedValue 30.
            IsDefault = Equals(localTime, default(T));
            // ChangeType throws when T cannot be converted to U.
            ComputedValue = IsDefault ? defaultTime : (U)Convert.ChangeType(localTime, typeof(U));
        }

        [DataMember]
        public T LocalValue { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }

        [DataMember]
        public U DefaultValue { get; set; }

        [DataMember]
        public U ComputedValue { get; set; }

    }

    [DataContract]
    public class IntegerWithDefault
    {
        public IntegerWithDefault(int? localTime, int defaultTime)
        {
            LocalValue = localTime;
            DefaultValue = defaultTime;
            IsDefault = !localTime.HasValue;
            // Only null counts as unset here, so (0, 30) keeps 0 and (null, 30) gives 30.
            ComputedValue = localTime ?? defaultTime;
        }

        [DataMember]
        public int? LocalValue { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }

        [DataMember]
        public int DefaultValue { get; set; }

        [DataMember]
        public int ComputedValue { get; set; }

    }
}
