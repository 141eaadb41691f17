/*
 * Backs a dialog that edits an audit-pull system schedule in place. On confirm it closes with that
 * schedule, and on cancel it closes with null. The constructor snapshots the schedule's name,
 * notes, enabled flag and cron expression. It also builds a cron generator seeded with the current
 * expression and wires two commands. The affirmative command copies the generator's expression
 * onto the schedule before closing. The cancel command writes the snapshot back, because edits go
 * straight into the caller's object.
 */
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;

namespace Sytaro.LandeLin.ViewModels
{
    public class AuditPullSystemScheduleDialogViewModel : CustomDialogViewModel<SystemSchedule>
    {

        IClientStateProvider _clientStateProvider;

        public string Title => "Audit Pull System Schedule";

        SystemSchedule _systemSchedule;
        public SystemSchedule SystemSchedule
        {
            get { return _systemSchedule; }
            set { this.RaiseAndSetIfChanged(ref _systemSchedule, value); }
        }

        private bool _isLicensed;
        public bool IsLicensed
        {
            get => _isLicensed;
            set => this.RaiseAndSetIfChanged(ref _isLicensed, value);
        }

        /* Convenient local variables used to cache original data incase cancel command is invoked */
        private string originalName;
        private string originalNotes;
        private string originalCronExpression;
        private bool originalIsEnabled;

        SystemScheduleCronGeneratorViewModel _systemScheduleCronGeneratorViewModel;
        public SystemScheduleCronGeneratorViewModel SystemScheduleCronGeneratorViewModel
        {
            get { return _systemScheduleCronGeneratorViewModel; }
            private set { this.RaiseAndSetIfChanged(ref _systemScheduleCronGeneratorViewModel, value); }
        }


        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }


        public string UrlPathSegment
        {
            get
            {
                return "auditpullsystemscheduledialog";
            }
        }

        public IScreen HostScreen { get; private set; }

        public AuditPullSystemScheduleDialogViewModel(IScreen screen, SystemSchedule systemSchedule) : base()
        {
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            // The license flag is copied once here, so IsLicensed keeps this value unless
            // something sets the property later.
            _isLicensed = _clientStateProvider.EnableAuditPullSchedules;

            // The field holds the caller's instance, so any binding that writes through
            // SystemSchedule changes the caller's object immediately.
            _systemSchedule = systemSchedule;


            /* Cache original notes */
            originalNotes = systemSchedule.Notes;
            originalName = systemSchedule.SystemScheduleName;
            originalIsEnabled = systemSchedule.Enabled;
            originalCronExpression = systemSchedule.CronExpression;

            // The generator starts from the schedule's current expression. Its
            // GeneratedCronExpression reaches the schedule only when the affirmative command runs.
            _systemScheduleCronGeneratorViewModel = new SystemScheduleCronGeneratorViewModel(systemSchedule.CronExpression, true);


            // Confirming stays disabled while SystemScheduleName is null or empty, so a new
            // schedule cannot be confirmed until it has a name.
            var canSave = this.WhenAnyValue(
               x => x.SystemSchedule.SystemScheduleName, (name) =>
               {
                   return !string.IsNullOrEmpty(name);
               });

            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                /* Assign the generated cron expression to the observable system schedule */
                SystemSchedule.CronExpression = _systemScheduleCronGeneratorViewModel.GeneratedCronExpression;
                Close(SystemSchedule);
            }, canSave);

            AffirmativeCommand.Subscribe();

            // Restores all four snapshotted fields, including the cron expression. A cancelled
            // edit therefore leaves the caller's schedule as it was when the dialog opened.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                /* Restore original Notes */
                SystemSchedule.SystemScheduleName = originalName;
                SystemSchedule.Notes = originalNotes;
                SystemSchedule.Enabled = originalIsEnabled;
                SystemSchedule.CronExpression = originalCronExpression;

                // Close
                Close(null);
            });
            CancelCommand.Subscribe();
        }
    }
}
