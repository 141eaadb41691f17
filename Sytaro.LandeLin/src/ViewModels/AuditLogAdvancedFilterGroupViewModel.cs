/*
 * Wraps one advanced filter group for the audit log view and mirrors its filters and sub-groups
 * into two DynamicData source lists. Each list is turned into child view models, recursively for
 * sub-groups, and bound to read-only collections on the main thread. The add and remove commands
 * change both the source list and the model's own list, so the model and the UI stay in step.
 * Assigning a new FilterGroup reloads both lists from it.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using DynamicData;
using DynamicData.Binding;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels;

public class AuditLogAdvancedFilterGroupViewModel : ReactiveObject
{
    private bool _showFilters = true;

    /// <summary>
    /// Assigned by the Bind call in the constructor, which is why a readonly field works here.
    /// </summary>
    private readonly ReadOnlyObservableCollection<AuditLogAdvancedFilterViewModel> _filterVMs;
    private readonly ReadOnlyObservableCollection<AuditLogAdvancedFilterGroupViewModel> _filterGroupVMs;

    private LogicalOperatorType _logicalOperator;
    private LogicalOperatorType _groupLogicalOperator;

    public ReadOnlyObservableCollection<AuditLogAdvancedFilterViewModel> FilterVMs => _filterVMs;
    public ReadOnlyObservableCollection<AuditLogAdvancedFilterGroupViewModel> FilterGroupVMs => _filterGroupVMs;

    public LogicalOperatorType LogicalOperator
    {
        get => _logicalOperator;
        set => this.RaiseAndSetIfChanged(ref _logicalOperator, value);
    }

    public LogicalOperatorType GroupLogicalOperator
    {
        get => _groupLogicalOperator;
        set => this.RaiseAndSetIfChanged(ref _groupLogicalOperator, value);
    }

    public bool ShowFilters
    {
        get => _showFilters;
        set => this.RaiseAndSetIfChanged(ref _showFilters, value);
    }

    public ReactiveCommand<Unit, Unit> AddFilter { get; private set; }
    /// <summary>
    /// Takes the model filter itself, not its view model.
    /// </summary>
    public ReactiveCommand<AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>, Unit> RemoveFilter { get; private set; }
    public ReactiveCommand<Unit, Unit> RemoveGroupFilter { get; private set; }

    public AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> FilterGroup
    {
        get => _filterGroup;
        set => this.RaiseAndSetIfChanged(ref _filterGroup, value);
    }

    private AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> _filterGroup;

    public AuditLogAdvancedFilterGroupViewModel(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
    {
        // Set before the pipelines are built, so the first WhenAnyValue emission carries this same
        // group.
        FilterGroup = filterGroup;

        var filterList = new SourceList<AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>>();
        var subFilterGroupList = new SourceList<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>();

        // A null or empty sub-group list leaves the source list empty.
        if (FilterGroup.SubFilterGroups != null && FilterGroup.SubFilterGroups.Count > 0)
        {
            subFilterGroupList.AddRange(FilterGroup.SubFilterGroups);
        }

        // Each sub-group becomes its own group view model, which in turn builds its own children.
        // DisposeMany disposes items as they leave the list.
        subFilterGroupList.Connect()
            .Transform(x => new AuditLogAdvancedFilterGroupViewModel(x))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _filterGroupVMs)
            .DisposeMany()
            .Subscribe();

        if (FilterGroup.Filters != null && FilterGroup.Filters.Count > 0)
        {
            filterList.AddRange(FilterGroup.Filters);
        }

        filterList.Connect()
            .Transform(x => new AuditLogAdvancedFilterViewModel(x, this))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _filterVMs)
            .DisposeMany()
            .Subscribe();

        // Skip(1) drops the value emitted on subscription, since the lists were already filled
        // above. Later assignments clear and refill both lists, which rebuilds every child view
        // model.
        this.WhenAnyValue(x => x.FilterGroup)
            .Where(x => x != null)
            .Skip(1)
            .Subscribe(x =>
            {
                filterList.Clear();
                filterList.AddRange(x.Filters);

                subFilterGroupList.Clear();
                subFilterGroupList.AddRange(x.SubFilterGroups);
            });

        // With two filters in the group, one call leaves three in both the source list and
        // FilterGroup.Filters.
        AddFilter = ReactiveCommand.Create(() =>
        {
            AdvancedFilter<AuditLogSearchableProperties, UsingRule, string> newFilter = new AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>();
            filterList.Add(newFilter);
            FilterGroup.Filters.Add(newFilter);
        });

        AddFilter.Subscribe();

        RemoveFilter = ReactiveCommand.Create<AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>, Unit>(itemAsFilter =>
        {
            // Removes the same instance from both lists.
            filterList.Remove(itemAsFilter);
            FilterGroup.Filters.Remove(itemAsFilter);
            return Unit.Default;
        });

        RemoveFilter.Subscribe();
    }
}
