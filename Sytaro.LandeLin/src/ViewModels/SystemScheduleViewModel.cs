/*
 * Wraps a SystemSchedule entity for display and exposes its fields read-only. It keeps a live,
 * sorted list of view models for the audit pull schedule filters that belong to this schedule. The
 * provider's shared filter cache is connected, filtered by schedule id, transformed and bound on
 * the main thread. A cron generator view model is built from the schedule's cron expression, not
 * in edit mode. Dispose ends the filter subscription.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.ServiceModel;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    public class SystemScheduleViewModel : ReactiveObject, IDisposable
    {
        private SystemScheduleProvider _systemScheduleProvider;
        private readonly IDisposable _filterSubscription;
        private readonly SystemSchedule _systemSchedule;

        private ReadOnlyObservableCollection<AuditPullScheduleFilterViewModel> _auditPullScheduleFilterViewModels;
        private SystemScheduleCronGeneratorViewModel _systemScheduleCronGeneratorViewModel;

        public SystemSchedule SystemSchedule { get
            {
                return _systemSchedule;
            }         
        }

        /// <summary>
        /// These properties read straight from the entity and raise no change notifications.
        /// </summary>
        public int SystemScheduleId { get => _systemSchedule.SystemScheduleId; }
        public string SystemScheduleName { get => _systemSchedule.SystemScheduleName; }
        public string Notes { get => _systemSchedule.Notes; }
        public string CronExpression { get => _systemSchedule.CronExpression; }
        public bool Enabled { get => _systemSchedule.Enabled; }
        public ReadOnlyObservableCollection<AuditPullScheduleFilterViewModel> AuditPullScheduleFilterViewModels { get => _auditPullScheduleFilterViewModels; }

        public SystemScheduleViewModel(SystemSchedule systemSchedule)
        {
            // The provider comes from the Splat service locator rather than the constructor.
            _systemScheduleProvider = Splat.Locator.Current.GetService<SystemScheduleProvider>();
            _systemSchedule = systemSchedule;

            var filterChangeSet = _systemScheduleProvider.AuditPullScheduleFilters.Connect();

            // Changes are sorted by filter id and narrowed to this schedule. Each one is wrapped
            // in a view model and moved onto the main thread before binding, so the bound
            // collection changes only there.
            _filterSubscription = filterChangeSet
                .Sort(SortExpressionComparer<AuditPullScheduleFilter>.Ascending(x => x.AuditPullScheduleFilterId))
                .Filter(x => x.SystemScheduleId == systemSchedule.SystemScheduleId, true)
                .Transform(x => new AuditPullScheduleFilterViewModel(x))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _auditPullScheduleFilterViewModels, resetThreshold: 25)   // Resets Any Collection that Listens to it based on this threshold number
                .DisposeMany()
                .Subscribe(x =>
                {
                    Console.Write("Something changed");
                });

            // The generator parses the stored expression into its day, time and interval settings.
            _systemScheduleCronGeneratorViewModel = new SystemScheduleCronGeneratorViewModel(systemSchedule.CronExpression, false);
        }

        public SystemScheduleCronGeneratorViewModel SystemScheduleCronGeneratorViewModel
        {
            get
            {
                return _systemScheduleCronGeneratorViewModel;
            }
            private set
            {
                this.RaiseAndSetIfChanged(ref _systemScheduleCronGeneratorViewModel, value);
            }
        }

        public void Dispose()
        {
            // This stops further updates and, through DisposeMany, disposes the current disposable
            // filter view models.
            _filterSubscription?.Dispose();
        }
    }
}
