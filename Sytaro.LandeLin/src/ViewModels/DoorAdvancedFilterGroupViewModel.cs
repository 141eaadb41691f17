/*
 * Wraps one advanced door filter group in a view model that exposes its filters and nested
 * sub-groups as collections bound for the UI. Two DynamicData source lists turn model items into
 * child view models and bind them on the main thread. Nested groups are built by this same class,
 * so a whole tree of groups is built. Replacing FilterGroup reloads both lists from the new group.
 * AddFilter and RemoveFilter edit the group's own Filters collection and the matching source list
 * together, so the model and the bound view stay in step.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    public class DoorAdvancedFilterGroupViewModel : ReactiveObject
    {
        /// <summary>
        /// Assigned by Bind in the constructor and updated only through the private source lists,
        /// on the main thread scheduler.
        /// </summary>
        private readonly ReadOnlyObservableCollection<DoorAdvancedFilterViewModel> _filterVMs;
        private readonly ReadOnlyObservableCollection<DoorAdvancedFilterGroupViewModel> _filterGroupVMs;
        public ReadOnlyObservableCollection<DoorAdvancedFilterViewModel> FilterVMs => _filterVMs;
        public ReadOnlyObservableCollection<DoorAdvancedFilterGroupViewModel> FilterGroupVMs => _filterGroupVMs;

        private LogicalOperatorType _logicalOperator;
        public LogicalOperatorType LogicalOperator
        {
            get { return _logicalOperator; }
            set { this.RaiseAndSetIfChanged(ref _logicalOperator, value); }
        }

        private LogicalOperatorType _groupLogicalOperator;
        public LogicalOperatorType GroupLogicalOperator
        {
            get { return _groupLogicalOperator; }
            set { this.RaiseAndSetIfChanged(ref _groupLogicalOperator, value); }
        }

        private bool _showFilters = true;
        public bool ShowFilters
        {
            get { return _showFilters; }
            set { this.RaiseAndSetIfChanged(ref _showFilters, value); }
        }



        public ReactiveCommand<Unit, Unit> AddFilter { get; private set; }
        public ReactiveCommand<AdvancedFilter<DoorSearchableProperties, UsingRule, string>, Unit> RemoveFilter { get; private set; }
        public ReactiveCommand<Unit, Unit> RemoveGroupFilter { get; private set; }

        /// <summary>
        /// The model being edited: AddFilter and RemoveFilter change its Filters list directly, not
        /// a copy.
        /// </summary>
        private AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> _filterGroup;
        public AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> FilterGroup
        {
            get { return _filterGroup; }
            set { this.RaiseAndSetIfChanged(ref _filterGroup,  value); }
        }

        //Constructor
        public DoorAdvancedFilterGroupViewModel(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
        {
            FilterGroup = filterGroup;

            var filterList = new SourceList<AdvancedFilter<DoorSearchableProperties, UsingRule, string>>();
            var subFilterGroupList = new SourceList<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>>();


            // A null or empty SubFilterGroups leaves the source list empty instead of passing null
            // to AddRange.
            if (FilterGroup.SubFilterGroups != null && FilterGroup.SubFilterGroups.Count > 0)
            {
                subFilterGroupList.AddRange(FilterGroup.SubFilterGroups);
            }
            // Each sub-group gets its own group view model, which builds its own children in turn.
            // DisposeMany disposes any removed item that implements IDisposable.
            subFilterGroupList
                .Connect()
                .Transform(x => new DoorAdvancedFilterGroupViewModel(x))
                .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _filterGroupVMs)
                    .DisposeMany()
				.Subscribe();

            if (FilterGroup.Filters != null && FilterGroup.Filters.Count > 0)
            {
                filterList.AddRange(FilterGroup.Filters);
            }
            filterList
                .Connect()
                .Transform(x => new DoorAdvancedFilterViewModel(x, this))
                .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _filterVMs)
                    .DisposeMany()
				.Subscribe();


            //Updates everything when a different property has been passed in
            this.WhenAnyValue(x => x.FilterGroup)
                .Where(x => x != null)
                .Skip(1)    //Skip the initial screen setup
                .Subscribe(x =>
                {
                    // Clearing first drops the old group's view models, so only the new group's
                    // items remain.
                    filterList.Clear();
                    filterList.AddRange(x.Filters);

                    subFilterGroupList.Clear();
                    subFilterGroupList.AddRange(x.SubFilterGroups);
                });


            AddFilter = ReactiveCommand.Create(() =>
            {
                var newFilter = new AdvancedFilter<DoorSearchableProperties, UsingRule, string>();
                // The filter goes into the model and into the source list; the source list is what
                // makes its view model appear in FilterVMs.
                FilterGroup.Filters.Add(newFilter);
                filterList.Add(newFilter);
            });

            //Remove the filter when a ReactiveCommand has been invoked
            RemoveFilter = ReactiveCommand.Create<AdvancedFilter<DoorSearchableProperties, UsingRule, string>, Unit>(filter =>
            {
                filterList.Remove(filter);
                FilterGroup.Filters.Remove(filter);
                return Unit.Default;
            });
            RemoveFilter.Subscribe();
        }
    }
}
