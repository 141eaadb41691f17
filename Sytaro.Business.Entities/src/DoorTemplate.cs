/*
 * Describes a door template as an identifier, text descriptors, a file path and a list of property
 * groups, where each group is a type plus name-value settings. Every string except TemplateId and
 * every list starts non-null, so a fresh object can be walked without null checks. Only
 * DoorTemplate carries the data-contract attributes.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class DoorTemplate
    {
        [DataMember]
        public string TemplateId { get; set; }

        [DataMember]
        public string DisplayName { get; set; } = string.Empty;

        [DataMember]
        public string FullName { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string FilePath { get; set; } = string.Empty;

        [DataMember]
        public List<PropertyGroup> PropertyGroups { get; set; } = new List<PropertyGroup>();
    }

    public class PropertyGroup
    {
        /// <summary>
        /// A new group defaults to SHARED until its type is set.
        /// </summary>
        public PropertyGroupType PropertyGroupType { get; set; } = PropertyGroupType.SHARED;

        public List<PropertySetting> PropertySettings { get; set; } = new List<PropertySetting>();
    }

    public class PropertySetting
    {
        public string Name { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;
    }
}
