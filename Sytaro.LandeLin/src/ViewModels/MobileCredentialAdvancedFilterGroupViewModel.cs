/*
 * Presents one credential advanced-filter group model to a view. Its filters and nested groups are
 * copied into two DynamicData source lists, and each list is turned into child view models and
 * bound on the main thread to a read-only collection. Commands add or remove filters by editing
 * both the model's list and the source list. Assigning a new FilterGroup after construction clears
 * both lists and reloads them from the new group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

using DynamicData;
using DynamicData.Binding;
using ReactiveUI;

using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Helpers;


namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Keeps one filter group's filters and nested groups in SourceLists, mirrored into view-model
    /// collections for display.
    /// </summary>
    public class MobileCredentialAdvancedFilterGroupViewModel : ReactiveObject
    {
        private readonly ReadOnlyObservableCollection<MobileCredentialAdvancedFilterViewModel> _filterVMs;
        /// <summary>
        /// Filled by the pipeline over the filter source list; each item is built with this group
        /// as its parent.
        /// </summary>
        public ReadOnlyObservableCollection<MobileCredentialAdvancedFilterViewModel> FilterVMs
        {
            get => _filterVMs;
        }

        private readonly ReadOnlyObservableCollection<CredentialAdvancedFilterGroupViewModel> _filterGroupVMs;
        public ReadOnlyObservableCollection<CredentialAdvancedFilterGroupViewModel> FilterGroupVMs
        {
            get => _filterGroupVMs;
        }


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

        /// <summary>
        /// Starts as true, so a new group shows its filters.
        /// </summary>
        private bool _showFilters = true;
        public bool ShowFilters
        {
            get { return _showFilters; }
            set { this.RaiseAndSetIfChanged(ref _showFilters, value); }
        }

        private AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> _filterGroup;
        /// <summary>
        /// Setting this after construction clears and reloads both source lists through the
        /// subscription set up in the constructor.
        /// </summary>
        public AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> FilterGroup
        {
            get { return _filterGroup; }
            set { this.RaiseAndSetIfChanged(ref _filterGroup, value); }
        }

        public ReactiveCommand<Unit, Unit> AddFilter { get; private set; }
        public ReactiveCommand<AdvancedFilter<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveFilter { get; private set; }

        public ReactiveCommand<Unit, Unit> RemoveGroupFilter { get; private set; }

        public MobileCredentialAdvancedFilterGroupViewModel(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            // The filter group must not be null, because its lists are read straight away below.
            FilterGroup = filterGroup;

            var filterList = new SourceList<AdvancedFilter<CredentialSearchableProperties, UsingRule, string>>();
            var subFilterGroupList = new SourceList<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();

            // The nested-group and filter view models are bound even when the group starts empty,
            // so groups and filters added later are shown.
            if (FilterGroup.SubFilterGroups != null && FilterGroup.SubFilterGroups.Count > 0)
            {
                subFilterGroupList.AddRange(FilterGroup.SubFilterGroups);
            }

            // Transform builds one child view model per group, ObserveOn moves collection changes
            // to the UI thread, and DisposeMany disposes a child view model when its group leaves
            // the list, for example on Clear.
            subFilterGroupList.Connect()
                .Transform(x => new CredentialAdvancedFilterGroupViewModel(x))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _filterGroupVMs)
                .DisposeMany()
                .Subscribe();

            if (FilterGroup.Filters != null && FilterGroup.Filters.Count > 0)
            {
                filterList.AddRange(FilterGroup.Filters);
            }

            filterList.Connect()
                .Transform(x => new MobileCredentialAdvancedFilterViewModel(x, this))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _filterVMs)
                .DisposeMany()
                .Subscribe();

            // WhenAnyValue emits the current group at once, and Skip(1) drops that first value
            // because the lists were just loaded. For example, constructing with group A skips A,
            // and setting B later reloads from B. Null values are filtered out, so assigning null
            // leaves the displayed lists unchanged.
            this.WhenAnyValue(x => x.FilterGroup)
                .Where(x => x is object)
                .Skip(1)
                .Subscribe(x =>
                {
                    // Clearing before adding keeps items from the old group from being mixed with
                    // the new ones, and it disposes their view models.
                    filterList.Clear();
                    if (x.Filters != null) filterList.AddRange(x.Filters);

                    subFilterGroupList.Clear();
                    if (x.SubFilterGroups != null) subFilterGroupList.AddRange(x.SubFilterGroups);
                }
                );


            AddFilter = ReactiveCommand.Create(() =>
            {
                // The new filter is created with default values, and FilterGroup.Filters must be
                // non-null here.
                var filter = new AdvancedFilter<CredentialSearchableProperties, UsingRule, string>();
                // Adds to both the model and the source list, so the saved group and the displayed
                // filters stay in step.
                FilterGroup.Filters.Add(filter);
                filterList.Add(filter);
            });
            // Subscribing only observes the command's results; the command runs when it is
            // executed.
            AddFilter.Subscribe();

            RemoveFilter = ReactiveCommand.Create<AdvancedFilter<CredentialSearchableProperties, UsingRule, string>, Unit>(itemAsFilter =>
            {
                // Removes from the displayed list and the model alike; DisposeMany disposes the
                // matching view model.
                filterList.Remove(itemAsFilter);
                FilterGroup.Filters.Remove(itemAsFilter);

                // Create with a parameter and result type needs a return value, so Unit.Default
                // stands for "no result".
                return Unit.Default;
            });
            RemoveFilter.Subscribe();
        }


    }
}
