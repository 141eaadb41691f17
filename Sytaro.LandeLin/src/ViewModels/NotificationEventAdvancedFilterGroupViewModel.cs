/*
 * Presents one advanced filter group for notification events as a tree of view models that a WPF
 * view can bind to. The constructor copies the group's filters and sub-groups into two DynamicData
 * source lists. Each list is turned into child view models, with sub-groups built recursively
 * through this same class, and bound through the main-thread scheduler to FilterVMs and
 * FilterGroupVMs. Replacing FilterGroup reloads both lists from the new group. AddFilter and
 * RemoveFilter change the source list and the model's Filters list together, so the view and the
 * underlying group stay in step.
 */
using DynamicData;
using DynamicData.Binding;
using GongSolutions.Wpf.DragDrop;
using Newtonsoft.Json;
using NLog;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Windows;
using Unit = System.Reactive.Unit;

namespace Sytaro.LandeLin.ViewModels
{
    public class NotificationEventAdvancedFilterGroupViewModel : ReactiveObject
    {
        /// <summary>
        /// Filled by the Bind call in the constructor, with one view model per entry of filterList,
        /// in the same order.
        /// </summary>
        private readonly ReadOnlyObservableCollection<NotificationEventAdvancedFilterViewModel> _filterVMs;
        public ReadOnlyObservableCollection<NotificationEventAdvancedFilterViewModel> FilterVMs => _filterVMs;
        private readonly ReadOnlyObservableCollection<NotificationEventAdvancedFilterGroupViewModel> _filterGroupVMs;
        public ReadOnlyObservableCollection<NotificationEventAdvancedFilterGroupViewModel> FilterGroupVMs => _filterGroupVMs;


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
        public ReactiveCommand<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>, Unit> RemoveFilter { get; private set; }
        public ReactiveCommand<Unit, Unit> RemoveGroupFilter { get; private set; }

        /// <summary>
        /// The model object this view model edits; AddFilter and RemoveFilter change its Filters
        /// list in place.
        /// </summary>
        private AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> _filterGroup;

        public AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> FilterGroup
        {
            get { return _filterGroup; }
            set { this.RaiseAndSetIfChanged(ref _filterGroup, value); }
        }

        public NotificationEventAdvancedFilterGroupViewModel(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            FilterGroup = filterGroup;

            var filterList = new SourceList<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>>();
            var subFilterGroupList = new SourceList<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>();

            // A null or empty sub-group list leaves the source list empty, so FilterGroupVMs
            // starts empty instead of throwing.
            if (FilterGroup.SubFilterGroups != null && FilterGroup.SubFilterGroups.Count > 0)
            {
                subFilterGroupList.AddRange(FilterGroup.SubFilterGroups);
            }

            // Each sub-group's view model loads its own children. For example, a group holding one
            // sub-group with two filters gives a FilterGroupVMs of one item, and that item's
            // FilterVMs has two. DisposeMany disposes child view models that implement IDisposable
            // as they leave the list.
            subFilterGroupList.Connect()
                .Transform(x => new NotificationEventAdvancedFilterGroupViewModel(x))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _filterGroupVMs)
                .DisposeMany()
                .Subscribe();

            if (FilterGroup.Filters != null && FilterGroup.Filters.Count > 0)
            {
                filterList.AddRange(FilterGroup.Filters);
            }

            filterList.Connect()
                .Transform(x => new NotificationEventAdvancedFilterViewModel(x, this, null))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _filterVMs)
                .DisposeMany()
                .Subscribe();

            // Where drops null before Skip(1), so the skipped value is the non-null group assigned
            // at the start of the constructor, which is already loaded above. Only later
            // replacements reload the lists, and setting FilterGroup to null keeps the current
            // lists.
            this.WhenAnyValue(x => x.FilterGroup)
                .Where(x => x != null)
                .Skip(1)
                .Subscribe((x) =>
                {
                    // Clearing first makes the reload a replacement rather than an append, so the
                    // old child view models are removed and disposed.
                    filterList.Clear();
                    if (x.Filters != null)
                    {
                        filterList.AddRange(x.Filters);
                    }
                    subFilterGroupList.Clear();
                    if (x.SubFilterGroups != null)
                    {
                        subFilterGroupList.AddRange(x.SubFilterGroups);
                    }
                });

            AddFilter = ReactiveCommand.Create(() =>
            {
                // Both lists must change: filterList drives the displayed FilterVMs, while
                // FilterGroup.Filters is what the model holds. A group with two filters has three
                // in each after one AddFilter.
                var emptyFilter = new AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>();
                filterList.Add(emptyFilter);
                FilterGroup.Filters.Add(emptyFilter);
            });

            AddFilter.Subscribe();

            RemoveFilter = ReactiveCommand.Create<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>, Unit>((itemAsFilter) =>
            {
                // This mirrors AddFilter. The same instance leaves the source list, which drops
                // its view model from FilterVMs, and also leaves the model's Filters list.
                filterList.Remove(itemAsFilter);
                FilterGroup.Filters.Remove(itemAsFilter);
                return Unit.Default;
            });
            RemoveFilter.Subscribe();
        }
    } 
}
