/*
 * A flattened door template holding a Guid identifier, a display name, a file path, and the shared
 * and CX settings as raw strings. Unlike DoorTemplate, its TemplateId is a Guid and all its
 * strings start null.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class DoorTemplateSimple
    {
        [DataMember]
        public Guid TemplateId { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string SharedSettingsRaw { get; set; }

        [DataMember]
        public string CXSettingsRaw { get; set; }

        [DataMember]
        public string FilePath { get; set; }
    }
}
