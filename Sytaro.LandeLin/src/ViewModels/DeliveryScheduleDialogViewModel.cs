/*
 * Backs a dialog for editing a delivery schedule. DeliveryDateTime feeds a time picker, and its
 * time of day is copied back into the schedule's DeliveryTime whenever it changes. Confirming
 * computes NextDelivery and then closes with the schedule, while cancelling closes with null.
 */
using DynamicData;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    public class DeliveryScheduleDialogViewModel : CustomDialogViewModel<DeliverySchedule>, IRoutableViewModel
    {
        #region Delegates and vars
        private DeliverySchedule _deliverySchedule;
        private DateTime _deliveryDateTime;
        #endregion Delegates and vars

        #region Properties
        public string? Title => "Create Delivery Schedule";
        public DeliverySchedule DeliverySchedule
        {
            get => _deliverySchedule;
            set => this.RaiseAndSetIfChanged(ref _deliverySchedule, value);
        }
        public DateTime DeliveryDateTime
        {
            get => _deliveryDateTime;
            set => this.RaiseAndSetIfChanged(ref _deliveryDateTime, value);
        }
        #endregion Properties

        #region Commands
        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; }
        public ReactiveCommand<Unit, Unit> NewUserCommand { get; }
        #endregion Commands

        public DeliveryScheduleDialogViewModel(IScreen screen, DeliverySchedule deliverySchedule)
        {
            HostScreen = screen;
            DeliverySchedule = deliverySchedule;

            // Only hours and minutes are carried over, on a fixed date. The subscription below
            // emits at once, so any seconds are dropped from DeliveryTime immediately: 14:30:45
            // becomes 14:30:00.
            DeliveryDateTime = new DateTime(2000,1,1, deliverySchedule.DeliveryTime.Hours, deliverySchedule.DeliveryTime.Minutes,0);
            
            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                // NextDelivery is one interval after StartDate. It is counted in days for DAY and
                // in weeks for any other interval value. For example, an Interval of 2 with a
                // weekly schedule gives StartDate plus 14 days.
                DeliverySchedule.NextDelivery = DeliverySchedule.DeliveryScheduleInterval == Sytaro.Core.Enums.DeliveryScheduleInterval.DAY ? DeliverySchedule.StartDate.AddDays(DeliverySchedule.Interval) : DeliverySchedule.StartDate.AddDays(DeliverySchedule.Interval*7);
                Close(DeliverySchedule);
            });
            AffirmativeCommand.Subscribe();

            CancelCommand = ReactiveCommand.Create(() =>
            {
                Close(null);
            });
            CancelCommand.Subscribe();

            this.WhenAnyValue(x => x.DeliveryDateTime)
                .Subscribe(x =>
                {
                    // This writes straight into the schedule object, so a cancelled dialog still
                    // leaves the changed time in it.
                    DeliverySchedule.DeliveryTime = new TimeSpan(x.Hour, x.Minute, x.Second);
                })
                .DisposeWith(Disposables);
        }
        #region IRoutableViewModel
        public string UrlPathSegment => "createdeliveryscheduledialog";
        public IScreen HostScreen { get; private set; }
        #endregion IRoutableViewModel
    }
}
