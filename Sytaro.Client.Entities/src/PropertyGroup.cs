using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity PropertyGroup: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class PropertyGroup : ReactiveObject
    {
        private PropertyGroupType _propertyGroupType = PropertyGroupType.SHARED;
        private List<PropertySetting> _propertySettings = new List<PropertySetting>();

        [DataMember]
        public PropertyGroupType PropertyGroupType { get => _propertyGroupType; set => this.RaiseAndSetIfChanged(ref _propertyGroupType, value); }

        [DataMember]
        public List<PropertySetting> PropertySettings { get => _propertySettings; set => this.RaiseAndSetIfChanged(ref _propertySettings, value); }
    }
}
