using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity AdvancedFilter: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class AdvancedFilter<TP,TR,TV> : ReactiveObject
    {
        private TP _searchProperty;
        private TR _selectedRule;
        private TV _searchValue;

        [DataMember]
        public TP SearchProperty { get => _searchProperty; set => this.RaiseAndSetIfChanged(ref _searchProperty, value); }

        [DataMember]
        public TR SelectedRule { get => _selectedRule; set => this.RaiseAndSetIfChanged(ref _selectedRule, value); }

        [DataMember]
        public TV SearchValue { get => _searchValue; set => this.RaiseAndSetIfChanged(ref _searchValue, value); }
    }
}
