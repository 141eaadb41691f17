/*
 * Drives the tab that lists audit-pull system schedules and lets the user add, edit and remove
 * them through dialogs. The constructor binds the provider's schedule cache into a sorted
 * read-only collection of SystemScheduleViewModel items, starts a refresh of that cache and builds
 * the commands. The add and edit commands open AuditPullSystemScheduleDialogViewModel and hand a
 * non-null result to the provider's UpdateSystemSchedule. Removal first asks the view through the
 * ConfirmRemove interaction. Each command routes its exceptions to a log entry and a message box,
 * and the subscriptions collected in _cleanup are released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Windows;
using Serilog;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Extensions.Dialogs;
using System.Windows.Interop;
using Splat;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Sytaro.Core.Enums;
using Sytaro.Security;


namespace Sytaro.LandeLin.ViewModels
{
    public class EditAuditLogPullSchedulesViewModel : TabReactiveObject, IEnableLogger
    {
        ICustomDialogManager _dialogManager;
        IClientStateProvider _clientStateProvider;

        /* Backing Fields */
        SystemScheduleProvider _systemScheduleProvider;
        SytaroConfiguration _configuration;
        SystemSchedule _selectedSystemSchedule;
        /// <summary>
        /// Filled by the Bind step in the constructor; the view reads it through
        /// AuditPullSystemSchedules.
        /// </summary>
        ReadOnlyObservableCollection<SystemScheduleViewModel> _auditPullSystemSchedules;

        /* Commands */
        public ReactiveCommand<Unit, SystemSchedule> SaveCommand { get; set; }
        /// <summary>
        /// The view answers this with true to confirm a removal, and RemoveSystemScheduleCommand
        /// awaits that answer before deleting anything.
        /// </summary>
        readonly Interaction<string, bool> _confirmRemove;
        public Interaction<string, bool> ConfirmRemove => _confirmRemove;
        /// <summary>
        /// The input is the id of the schedule that the new filter belongs to.
        /// </summary>
        public ReactiveCommand<int, AuditPullScheduleFilter> NewAuditPullScheduleFilterCommand { get; set; }
        public ReactiveCommand<Unit, SystemSchedule> NewSystemScheduleCommand { get; set; }
        public ReactiveCommand<SystemSchedule, SystemSchedule> EditSystemScheduleCommand { get; set; }
        public ReactiveCommand<SystemSchedule, Unit> RemoveSystemScheduleCommand { get; set; }
        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }
        readonly Interaction<string, bool> _saveConfirmation;
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        /* Properties */
        public SystemSchedule SelectedSystemSchedule
        {
            get { return _selectedSystemSchedule; }
            set { this.RaiseAndSetIfChanged(ref _selectedSystemSchedule, value); }
        }

        public ReadOnlyObservableCollection<SystemScheduleViewModel> AuditPullSystemSchedules => _auditPullSystemSchedules;
        /// <summary>
        /// Only the constructor sets this, from its argument, and the value gates SaveCommand.
        /// </summary>
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        private bool _isLicensed;
        public bool IsLicensed
        {
            get => _isLicensed;
            set => this.RaiseAndSetIfChanged(ref _isLicensed, value);
        }

        /* Local fields */
        private bool _hasManagementPermissions = false;
        readonly CompositeDisposable _cleanup = new CompositeDisposable();

        public EditAuditLogPullSchedulesViewModel(IScreen screen, SystemScheduleProvider systemScheduleProvider = null, bool hasManagementPermissions = false)
        {
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            _isLicensed = _clientStateProvider.EnableAuditPullSchedules;
            // Assigned to the backing field, so no change notification is raised. The canSave
            // observable still picks up this value, because WhenAnyValue emits the current value
            // when subscribed.
            _hasManagementPermissions = hasManagementPermissions;

            // A provider passed in by the caller is used so that the parent page and this tab can
            // share it; otherwise the one registered with Splat's locator is resolved.
            _systemScheduleProvider = systemScheduleProvider ?? Locator.Current.GetService<SystemScheduleProvider>();
            _dialogManager = Locator.Current.GetService<ICustomDialogManager>();
            HostScreen = screen;
            _title = "Pull Audit Logs";
            var systemSchedulesLink = "System Schedules";
            Breadcrumbs = new List<string> { systemSchedulesLink, _title };

            // Sorts by SystemScheduleId ascending, wraps each schedule in a
            // SystemScheduleViewModel and moves to the UI thread before Bind, so the bound
            // collection changes only on that thread. DisposeMany disposes wrappers that are
            // disposable when they leave the cache or when the pipeline is torn down.
            _systemScheduleProvider.AuditPullSchedules
                .Connect()
                .Sort(SortExpressionComparer<SystemSchedule>.Ascending(x => x.SystemScheduleId))
                .Transform(x => new SystemScheduleViewModel(x))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _auditPullSystemSchedules)
                .DisposeMany()
                .Subscribe(x =>
                {
                    Console.Write("System Schedule changed");
                })
                .DisposeWith(_cleanup);

            // The schedules are loaded when the tab is built.
            _systemScheduleProvider.RefreshAsync().ToObservable()
                .Subscribe(_ => { }, ex => this.Log().ErrorException("Error loading System Schedules", ex))
                .DisposeWith(_cleanup);

            // SaveCommand can execute only while the manage permission handed in by the parent is
            // true.
            var canSave = this.WhenAnyValue(x => x.HasManagementPermissions, (bool hasPerm) => hasPerm);

            // Saves whichever schedule is selected; the value UpdateSystemSchedule returns becomes
            // the command's output.
            SaveCommand = ReactiveCommand.Create(() =>
            {
                return _systemScheduleProvider.UpdateSystemSchedule(SelectedSystemSchedule);

            }, canSave);
            SaveCommand.Subscribe(
                async result => 
                { 
                });
            // ReactiveCommand reports failures on ThrownExceptions, and without a subscriber
            // ReactiveUI would pass them to RxApp.DefaultExceptionHandler. Each command here
            // therefore subscribes to log the error and show a message.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error saving System Schedule", ex);
                MessageBox.Show("Error saving System Schedule. See logs for details");
            });

            NewSystemScheduleCommand = ReactiveCommand.CreateFromTask(async (Unit _) =>
            {
                // Without the audit-pull license, the user sees the license message and the
                // command outputs null instead of a schedule. The license dialog's result is not
                // used.
                if (!IsLicensed)
                {
                    var messageText = string.Format(Core.Properties.Resources.LicenseMessage_AuditPullScheduling, new Object[] { });
                    var result = await _dialogManager.ShowDialogAsync<bool>(new LicenseMessageDialogViewModel(HostScreen, messageText));
                    return null;
                }

                // Starts the new schedule enabled and typed as an audit-pull filter schedule
                // before the user edits it in the dialog.
                SystemSchedule schedule = new SystemSchedule();
                schedule.Enabled = true;
                schedule.SystemScheduleType = SystemScheduleType.AuditPullScheduleFilter;

                // Hard default, scheduled to pull once every 30 minutes
                schedule.CronExpression = "0 0/30 * ? * * *";

                SystemSchedule newSchedule = await _dialogManager.ShowDialogAsync<SystemSchedule>(new AuditPullSystemScheduleDialogViewModel(HostScreen, schedule));

                // The dialog closes with null on cancel, so a null result means nothing is saved
                // and null becomes the command's output.
                if (newSchedule is not null)
                {
                    this.Log().Debug($"New AuditPullScheduleFilter added");

                    return _systemScheduleProvider.UpdateSystemSchedule(newSchedule);
                }

                return newSchedule;
            });
            NewSystemScheduleCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error adding System Schedule", ex);
                MessageBox.Show("Error adding System Schedule. See logs for details");
            });

            // Builds an empty filter tied to the given schedule id and passes any filter the
            // dialog returns to UpdateAuditPullScheduleFilter. The command outputs the dialog's
            // filter, not the provider's return value.
            NewAuditPullScheduleFilterCommand = ReactiveCommand.CreateFromTask(async (int systemScheduleId) =>
            {
                AuditPullScheduleFilter filter = new AuditPullScheduleFilter(systemScheduleId);

                var newFilter = await _dialogManager.ShowDialogAsync<AuditPullScheduleFilter>(new AuditPullScheduleFilterDialogViewModel(HostScreen, filter));

                if (newFilter is not null)
                {
                    this.Log().Debug($"New AuditPullScheduleFilter added");

                    var savedFilter = _systemScheduleProvider.UpdateAuditPullScheduleFilter(newFilter);
                }

                return newFilter;
            });
            NewAuditPullScheduleFilterCommand.Subscribe(
                async result => { });
            NewAuditPullScheduleFilterCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error adding Audit Pull Schedule Filter", ex);
                MessageBox.Show("Error adding Audit Pull Schedule Filter. See logs for details");
            });


            // The schedule itself goes to the dialog, which edits it in place and restores it on
            // cancel. A null result therefore means the object already holds its earlier values.
            EditSystemScheduleCommand = ReactiveCommand.CreateFromTask(async (SystemSchedule schedule) =>
            {
                SystemSchedule updatedSchedule = await _dialogManager.ShowDialogAsync<SystemSchedule>(new AuditPullSystemScheduleDialogViewModel(HostScreen, schedule));

                if (updatedSchedule is not null)
                {
                    this.Log().Debug($"New AuditPullScheduleFilter added");

                    return _systemScheduleProvider.UpdateSystemSchedule(updatedSchedule);
                }

                this.Log().Debug($"Edit AuditPullScheduleFilter canceled");
                return updatedSchedule;
            });

            EditSystemScheduleCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error editing System Schedule", ex);
                MessageBox.Show("Error editing System Schedule. See logs for details");
            });

            _confirmRemove = new Interaction<string, bool>();
            RemoveSystemScheduleCommand = ReactiveCommand.CreateFromTask(async (SystemSchedule schedule) =>
            {
                // If the view has registered no handler, Handle throws an
                // UnhandledInteractionException, which reaches the ThrownExceptions subscriber
                // below.
                var confirmDelete = await ConfirmRemove.Handle(schedule.SystemScheduleName);
                if (confirmDelete)
                {
                    // Removal is requested by SystemScheduleId alone; the schedule object itself
                    // is not passed to the provider.
                    _systemScheduleProvider.RemoveSystemSchedule(schedule.SystemScheduleId);
                }
                else
                {
                    this.Log().Debug($"Remove System Schedule canceled");
                }
                return Unit.Default;
            });
            RemoveSystemScheduleCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error removing System Schedule", ex);
                MessageBox.Show("Error removing System Schedule. See logs for details");
            });
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                return "editauditlogpullschedules";
            }
        }

        /// <summary>
        /// Ends the cache binding and refresh subscriptions held in _cleanup, after which provider
        /// changes no longer reach AuditPullSystemSchedules.
        /// </summary>
        public void Dispose()
        {
            Console.WriteLine("(d) --> EditAuditLogPullSchedulesViewModel - Dispose()");
            _cleanup.Dispose();
        }
    }
}
