using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View model for one group of conditions. Each subgroup gets its own instance of this class,
    /// so the nesting on screen follows the group's tree.
    /// </summary>
    public class UserAdvancedFilterGroupViewModel : ReactiveObject
    {
        private readonly ReadOnlyObservableCollection<UserAdvancedFilterViewModel> _filterVMs;
        public ReadOnlyObservableCollection<UserAdvancedFilterViewModel> FilterVMs => _filterVMs;

        private readonly ReadOnlyObservableCollection<UserAdvancedFilterGroupViewModel> _filterGroupVMs;
        public ReadOnlyObservableCollection<UserAdvancedFilterGroupViewModel> FilterGroupVMs => _filterGroupVMs;

        private LogicalOperatorType _logicalOperator;
        public LogicalOperatorType LogicalOperator
        {
            get => _logicalOperator;
            set => this.RaiseAndSetIfChanged(ref _logicalOperator, value);
        }

        private LogicalOperatorType _groupLogicalOperator;
        public LogicalOperatorType GroupLogicalOperator
        {
            get => _groupLogicalOperator;
            set => this.RaiseAndSetIfChanged(ref _groupLogicalOperator, value);
        }

        private bool _showFilters = true;
        public bool ShowFilters { get => _showFilters; set => this.RaiseAndSetIfChanged(ref _showFilters, value); }

        private AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> _filterGroup;
        public AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> FilterGroup
        {
            get => _filterGroup;
            set => this.RaiseAndSetIfChanged(ref _filterGroup, value);
        }

        public ReactiveCommand<Unit, Unit> AddFilter { get; private set; }

        public ReactiveCommand<AdvancedFilter<UserSearchableProperties, UsingRule, string>, Unit> RemoveFilter { get; private set; }

        public ReactiveCommand<Unit, Unit> RemoveGroupFilter { get; private set; }

        public UserAdvancedFilterGroupViewModel(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            FilterGroup = filterGroup;

            #region Set up FilterVM's observable group
            var filterList = new SourceList<AdvancedFilter<UserSearchableProperties, UsingRule, string>>();
            var subFilterGroupList = new SourceList<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>();
            
            if (FilterGroup.SubFilterGroups != null && FilterGroup.SubFilterGroups.Count > 0)
            {
                subFilterGroupList.AddRange(FilterGroup.SubFilterGroups);
            }

            // Each subgroup becomes a nested view model of this same type. Results are bound
            // on the main scheduler so the UI-bound collection only changes on that thread.
            subFilterGroupList.Connect()
            .Transform(x => new UserAdvancedFilterGroupViewModel(x))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _filterGroupVMs)
            .DisposeMany()
            .Subscribe();

            if (FilterGroup.Filters != null && FilterGroup.Filters.Count > 0)
            {
                filterList.AddRange(FilterGroup.Filters);
            }

            // Each condition view model receives this group as its parent.
            filterList.Connect()
            .Transform(x => new UserAdvancedFilterViewModel(x, this))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _filterVMs)
            .DisposeMany()
            .Subscribe();

            this.WhenAnyValue(x => x.FilterGroup)
                .Where(x => x != null)
                .Skip(1)
                .Subscribe(x =>
                {
                    filterList.Clear();
                    if (x.Filters != null) filterList.AddRange(x.Filters);

                    subFilterGroupList.Clear();
                    if (x.SubFilterGroups != null) subFilterGroupList.AddRange(x.SubFilterGroups);
                });
            #endregion


            #region Set up commands
            // The new condition goes into both the model's list and the source list, so the stored
            // group and the displayed rows stay in step.
            AddFilter = ReactiveCommand.Create(() =>
            {
                var newFilter = new AdvancedFilter<UserSearchableProperties, UsingRule, string>();
                FilterGroup.Filters.Add(newFilter);
                filterList.Add(newFilter);
            });

            AddFilter.Subscribe();

            RemoveFilter = ReactiveCommand.Create<AdvancedFilter<UserSearchableProperties, UsingRule, string>, Unit>(itemAsFilter =>
            {
                // Removal updates both lists for the same reason.
                filterList.Remove(itemAsFilter);
                FilterGroup.Filters.Remove(itemAsFilter);

                return Unit.Default;
            });

            RemoveFilter.Subscribe();
            #endregion
        }
    }
}
