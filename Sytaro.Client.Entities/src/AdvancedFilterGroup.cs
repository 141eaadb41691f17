using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity AdvancedFilterGroup: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class AdvancedFilterGroup<TP,TR,TV> : ReactiveObject
    {
        private LogicalOperatorType _logicalOperator;
        private List<AdvancedFilter<TP, TR, TV>> _filters = new List<AdvancedFilter<TP, TR, TV>>();
        private List<AdvancedFilterGroup<TP, TR, TV>> _subFilterGroups = new List<AdvancedFilterGroup<TP, TR, TV>>();
        private string _savedFilterName;

        [DataMember]
        public LogicalOperatorType LogicalOperator { get => _logicalOperator; set => this.RaiseAndSetIfChanged(ref _logicalOperator, value); }

        [DataMember]
        public List<AdvancedFilter<TP, TR, TV>> Filters { get => _filters; set => this.RaiseAndSetIfChanged(ref _filters, value); }

        [DataMember]
        public List<AdvancedFilterGroup<TP, TR, TV>> SubFilterGroups { get => _subFilterGroups; set => this.RaiseAndSetIfChanged(ref _subFilterGroups, value); }

        /// <summary>
        /// Client only: the name a saved search is kept under. A data member so the saved searches
        /// keep it; the server reads no such member.
        /// </summary>
        [DataMember]
        public string SavedFilterName { get => _savedFilterName; set => this.RaiseAndSetIfChanged(ref _savedFilterName, value); }
    }
}
