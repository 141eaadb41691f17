/*
 * Serializable data-contract pair of a camera's string identifier and name, with no behavior.
 */
using System.Runtime.Serialization;
using System;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    public class ViCamera
    {
        [DataMember]
        public string ViCameraId { get; set; }
        
        [DataMember]
        public string Name { get; set; }
    }
}
