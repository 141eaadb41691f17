/*
 * Presents one audit pull schedule filter for editing and removal, keeping a ReactiveUI-observable
 * copy of each filter value. The constructor seeds every backing field straight from the wrapped
 * AuditPullScheduleFilter, so no change notifications fire during setup. Afterwards each setter
 * except SelectedItemName raises its own notification and writes the new value through to that
 * same filter object, so the object itself holds the edits. Removal goes through the
 * SystemScheduleProvider resolved from the service locator, keyed by the filter's id.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class AuditPullScheduleFilterViewModel : ReactiveObject
    {
        /// <summary>
        /// Resolved from the Splat service locator in the constructor rather than passed in; used
        /// only by RemoveFilter.
        /// </summary>
        private SystemScheduleProvider _systemScheduleProvider;

        /// <summary>
        /// The entity being edited; the view model keeps a reference to it, so the property setters
        /// below change that object directly.
        /// </summary>
        private readonly AuditPullScheduleFilter _auditPullScheduleFilter;

        private string _selectedItemName;
        /// <summary>
        /// Its setter updates only the view model field; the wrapped filter's SelectedItemName
        /// keeps the value read in the constructor.
        /// </summary>
        public string SelectedItemName
        {
            get => _selectedItemName;
            set => this.RaiseAndSetIfChanged(ref _selectedItemName, value);
        }

        private int _selectedItemId;
        public int SelectedItemId
        {
            get => _selectedItemId;
            set
            {
                // RaiseAndSetIfChanged skips the notification when the value is equal, but the
                // write to the filter on the next line runs on every set, so the field and the
                // filter stay in step either way.
                this.RaiseAndSetIfChanged(ref _selectedItemId, value);
                _auditPullScheduleFilter.SelectedItemId = value;
            }
        }   

        private AuditPullItemType _auditPullItemType;
        public AuditPullItemType AuditPullItemType
        {
            get => _auditPullItemType;
            set
            {
                this.RaiseAndSetIfChanged(ref _auditPullItemType, value);
                _auditPullScheduleFilter.AuditPullItemType = value;
            }
        }

        private bool _checkAnyAudit;
        public bool CheckAnyAudit
        {
            get => _checkAnyAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkAnyAudit, value);
                _auditPullScheduleFilter.CheckAnyAudit = value;
            }
        }

        private bool _checkAccessDeniedAudit;
        public bool CheckAccessDeniedAudit
        {
            get => _checkAccessDeniedAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkAccessDeniedAudit, value);
                _auditPullScheduleFilter.CheckAccessDeniedAudit = value;
            }
        }

        private bool _checkKeyOverrideAudit;
        public bool CheckKeyOverrideAudit
        {
            get => _checkKeyOverrideAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkKeyOverrideAudit, value);
                _auditPullScheduleFilter.CheckKeyOverrideAudit = value;
            }
        }        

        private bool _checkLockdownAudit;
        public bool CheckLockdownAudit
        {
            get => _checkLockdownAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkLockdownAudit, value);
                _auditPullScheduleFilter.CheckLockdownAudit = value;
            }
        }

        private bool _checkBlocklistedAudit;
        public bool CheckBlocklistedAudit
        {
            get => _checkBlocklistedAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkBlocklistedAudit, value);
                _auditPullScheduleFilter.CheckBlocklistedAudit = value;
            }
        }

        private bool _checkDoorAlertAudit;
        public bool CheckDoorAlertAudit
        {
            get => _checkDoorAlertAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkDoorAlertAudit, value);
                _auditPullScheduleFilter.CheckDoorAlertAudit = value;
            }
        }
        
        private bool _checkSystemEventAudit;
        public bool CheckSystemEventAudit
        {
            get => _checkSystemEventAudit;
            set
            {
                this.RaiseAndSetIfChanged(ref _checkSystemEventAudit, value);
                _auditPullScheduleFilter.CheckSystemEventAudit = value;
            }
        }

        /// <summary>
        /// Calls the provider's removal and then completes with Unit; the view model keeps its
        /// reference to the filter afterwards.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RemoveFilter { get; set; }

        public AuditPullScheduleFilterViewModel(AuditPullScheduleFilter auditPullScheduleFilter)
        {
            _systemScheduleProvider = Locator.Current.GetService<SystemScheduleProvider>();

            _auditPullScheduleFilter = auditPullScheduleFilter;
            // Fields are assigned directly instead of through the properties, so nothing is
            // written back to the filter and no PropertyChanged events fire before a view binds.
            _checkAnyAudit = _auditPullScheduleFilter.CheckAnyAudit;
            _checkAccessDeniedAudit = _auditPullScheduleFilter.CheckAccessDeniedAudit;
            _checkKeyOverrideAudit = _auditPullScheduleFilter.CheckKeyOverrideAudit;            
            _checkLockdownAudit = _auditPullScheduleFilter.CheckLockdownAudit;
            _checkBlocklistedAudit = _auditPullScheduleFilter.CheckBlocklistedAudit;
            _checkDoorAlertAudit = _auditPullScheduleFilter.CheckDoorAlertAudit;
            _checkSystemEventAudit = _auditPullScheduleFilter.CheckSystemEventAudit;
            _selectedItemId = _auditPullScheduleFilter.SelectedItemId;
            _auditPullItemType = _auditPullScheduleFilter.AuditPullItemType;
            _selectedItemName = _auditPullScheduleFilter.SelectedItemName;

            RemoveFilter = ReactiveCommand.CreateFromTask(_ =>
            {
                // The provider call runs synchronously when the command is invoked; only after it
                // returns is the result task created.
                _systemScheduleProvider.RemoveAuditPullScheduleFilter(_auditPullScheduleFilter.AuditPullScheduleFilterId);

                // Task.Run only wraps Unit.Default in a task so that CreateFromTask has a task to
                // await.
                return Task.Run(() => Unit.Default);
            });

            // Each completed execution emits one Unit, which is marshalled to the UI thread and
            // logged; nothing else in this class reacts to the removal.
            RemoveFilter.ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => { this.Log().Info("Removed System Schedule Filter"); });
        }
    }
}
