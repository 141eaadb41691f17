using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorTemplate: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorTemplate : ReactiveObject
    {
        private string _templateId;
        private string _displayName = string.Empty;
        private string _fullName = string.Empty;
        private string _description = string.Empty;
        private string _filePath = string.Empty;
        private List<PropertyGroup> _propertyGroups = new List<PropertyGroup>();

        [DataMember]
        public string TemplateId { get => _templateId; set => this.RaiseAndSetIfChanged(ref _templateId, value); }

        [DataMember]
        public string DisplayName { get => _displayName; set => this.RaiseAndSetIfChanged(ref _displayName, value); }

        [DataMember]
        public string FullName { get => _fullName; set => this.RaiseAndSetIfChanged(ref _fullName, value); }

        [DataMember]
        public string Description { get => _description; set => this.RaiseAndSetIfChanged(ref _description, value); }

        [DataMember]
        public string FilePath { get => _filePath; set => this.RaiseAndSetIfChanged(ref _filePath, value); }

        [DataMember]
        public List<PropertyGroup> PropertyGroups { get => _propertyGroups; set => this.RaiseAndSetIfChanged(ref _propertyGroups, value); }
    }
}
