/*
 * Shows the progress of a firmware push for one door by binding the latest lock message tracker
 * item to a status label, a progress bar and a percent text. While the view is active, it re-runs
 * a view model command every 1200 ms to refresh that item. The file also defines GetDescription,
 * which DoorStatusView uses to turn a status into display text.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for FirmwarePushDoorStatusView.xaml
    /// </summary>
    public partial class FirmwarePushDoorStatusView : ReactiveUserControl<IFirmwarePushDoorStatusViewModel>
    {
        public FirmwarePushDoorStatusView()
        {
            InitializeComponent();
            
            this.WhenActivated(d =>
            {
                // The raw enum value is bound here, with no GetDescription lookup.
                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.LockMessageStatus, v => v.lblCurrentStatus.Content));
                
                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.LockMessageUUID, v => v.lblCurrentStatus.ToolTip));

                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.CurrentMessageUnionNumber, v => v.firmwareProgressBar.Value));
                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.TotalMessageUnionCount, v => v.firmwareProgressBar.Maximum));
                d(this.OneWayBind(ViewModel, vm => vm.PercentComplete, v => v.txtFirmwareUploadPercent.Text));
                // Polling lives inside WhenActivated, so disposing it on deactivation stops the
                // refresh timer.
                d(Observable.Interval(TimeSpan.FromMilliseconds(1200)).Select(_ => Unit.Default).InvokeCommand(ViewModel.GetLatestLockMessageTrackerItemForUuidCommand));
            });
        }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Finds the enum member's field by name and returns the text of its DescriptionAttribute.
        /// A member with no attribute, or with a null description, falls back to its name from
        /// ToString.
        /// </summary>
        public static string GetDescription(this System.Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute
                = System.Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute))
                    as System.ComponentModel.DescriptionAttribute;
            return attribute == null || attribute.Description == null ? value.ToString() : attribute.Description;
        }
    }
}
