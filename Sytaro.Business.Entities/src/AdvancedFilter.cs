/*
 * Generic search-filter shapes: one condition made of a property, a rule and a value, and a group
 * that joins its conditions with one logical operator and can nest further groups, forming a tree
 * of any depth.
 */
using Sytaro.Core.Enums.AdvancedFilter;
using System.Collections.Generic;
namespace Sytaro.Business.Entities
{

    public class AdvancedFilter<TP, TR, TV>
    {
        public TP SearchProperty { get; set; }
        public TR SelectedRule { get; set; }
        public TV SearchValue { get; set; }
    }

    public class AdvancedFilterGroup<TP, TR, TV>
    {
        public LogicalOperatorType LogicalOperator { get; set; }
        public IEnumerable<AdvancedFilter<TP, TR, TV>> Filters { get; set; }
        public IEnumerable<AdvancedFilterGroup<TP, TR, TV>> SubFilterGroups { get; set; }
    }



}
