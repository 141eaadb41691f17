/*
 * Presents one TimeSchedule together with view models for its time intervals, plus commands to
 * edit, save, cancel and remove it. The intervals come from the provider's shared interval cache,
 * filtered to this schedule's id and marshalled to the UI thread. Edit, Save and Remove share one
 * canEdit condition, so they are disabled for the default schedule or without management
 * permission. IsEditing is cleared when a save succeeds and on cancel.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NodaTime;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;
using System.Net.Http;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// ViewModel for a TimeSchedule.
    /// </summary>
    public class TimeScheduleViewModel : ReactiveObject, IEnableLogger
    {
        #region Private members

        private ITimeScheduleProvider _timeScheduleProvider;
        private ICustomDialogManager _dialogManager;
        private readonly Interaction<string, bool> _userErrorMessage = new Interaction<string, bool>() ;
        private bool _hasManagementPermissions = false;

        private TimeSchedule _timeSchedule;

        private readonly ReadOnlyObservableCollection<TimeIntervalViewModel> _timeIntervalVMs;
        private bool _isEditing;

        #endregion

        #region SetUp
        /// <summary>
        /// Sets all the commands available for the timeschedule and their pre-required functions.
        /// </summary>
        public TimeScheduleViewModel(TimeSchedule timeSchedule, bool _hasManagementPermissions, bool enableOrganizations, ITimeScheduleProvider timeScheduleProvider = null, ICustomDialogManager dialogManager = null)
        {
            // Goes through the property setter, so change notification is in place before canEdit
            // subscribes.
            HasManagementPermissions = _hasManagementPermissions;
            EnableOrganizations = enableOrganizations;
            _timeSchedule = timeSchedule;
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _isEditing = false;

            // DynamicData pipeline: keeps the cached intervals whose TimeScheduleId matches, wraps
            // each one in a TimeIntervalViewModel, switches to the main thread and binds the
            // result to the read-only collection exposed as TimeIntervalVMs.
            _timeScheduleProvider.AllTimeIntervalCache.Connect()                
                .Filter(x => x.TimeScheduleId == _timeSchedule.TimeScheduleId)
                .Transform(t => new TimeIntervalViewModel(t, false, _timeScheduleProvider))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _timeIntervalVMs).Subscribe();

            // Example: a default schedule gives false whatever the permission; otherwise the
            // result equals HasManagementPermissions.
            var canEdit = this.WhenAnyValue(
                isDefault => isDefault.TimeSchedule.IsDefault,
                hasPerm => hasPerm.HasManagementPermissions,
                (isDefault, hasPerm) => isDefault ? false : hasPerm);

            EditTimeSchedule = ReactiveCommand.CreateFromTask(async _ =>
            {
                var dialogResult = await _dialogManager.ShowDialogAsync(new EditTimeScheduleDialogViewModel(timeScheduleProvider: null, timeSchedule: _timeSchedule));
            }, canEdit);

            EditTimeSchedule.Subscribe();

            // The command's output is the TimeSchedule returned by the provider's update.
            SaveTimeSchedule = ReactiveCommand.CreateFromTask(() =>
            {
                return _timeScheduleProvider.UpdateTimeScheduleAsync(_timeSchedule);
            }, canEdit);

            // Runs only when the update completes; a failure goes to ThrownExceptions and
            // IsEditing stays as it is.
            SaveTimeSchedule.Subscribe(x =>
            {
                IsEditing = false;
            });

            // Subscribing to ThrownExceptions keeps a failed save from reaching ReactiveUI's
            // default exception handler.
            SaveTimeSchedule.ThrownExceptions.Subscribe(ex =>
            {
            });

            CancelEditTimeSchedule = ReactiveCommand.Create(() =>
            {
                IsEditing = false;
            });

            CancelEditTimeSchedule.Subscribe();


            RemoveTimeSchedule = ReactiveCommand.CreateFromTask(() =>
            {
                // Reads the public TimeSchedule property, so it removes whichever schedule is
                // assigned when the command runs.
                return _timeScheduleProvider.RemoveTimeScheduleAsync(TimeSchedule.TimeScheduleId);
            }, canEdit);
            RemoveTimeSchedule.ThrownExceptions.Subscribe(ex =>
            {
            });

            this.Log().Debug("TimeScheduleViewModel constructor done");
        }
        #endregion

        #region Commands, Events and Properties
        public TimeSchedule TimeSchedule
        {
            get { return _timeSchedule; }
            set => this.RaiseAndSetIfChanged(ref _timeSchedule, value);
        }

        public ReadOnlyObservableCollection<TimeIntervalViewModel> TimeIntervalVMs => _timeIntervalVMs;

        public bool IsEditing
        {
            get { return _isEditing; }
            set => this.RaiseAndSetIfChanged(ref _isEditing, value);
        }

        public Interaction<string, bool> UserErrorMessage => _userErrorMessage;

        public ReactiveCommand<Unit, Unit> EditTimeSchedule { get; set; }
        public ReactiveCommand<Unit, TimeSchedule> SaveTimeSchedule { get; set; }
        public ReactiveCommand<Unit, Unit> CancelEditTimeSchedule { get; set; }
        public ReactiveCommand<Unit, Unit> RemoveTimeSchedule { get; private set; }
        public bool EnableOrganizations { get; set; }
        /// <summary>
        /// Read by canEdit through WhenAnyValue; its setter raises change notification, so command
        /// availability follows any change.
        /// </summary>
        protected bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }
        #endregion
    }
}
