/*
 * Shows the progress of the door's latest lock message by watching the view model's
 * LastLockMessageTrackerItem and driving two labels and two progress bars from it. Every
 * subscription is created inside WhenActivated and handed to d, so it is disposed when the view
 * deactivates. One pair of counts, message unions, drives syncProgressBar. The other pair,
 * response bundles, drives syncResponseProgressBar and the "Receiving Logs" text. Each control's
 * visibility depends on how these counts compare.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DoorStatusView.xaml
    /// </summary>
    public partial class DoorStatusView : ReactiveUserControl<DoorStatusViewModel>
    {
        public DoorStatusView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                 // Marshals to the UI thread before setting the label. An UNKNOWN status is shown
                 // as "FAILED", and any other status shows its Description attribute text through
                 // EnumExtensions.GetDescription.
                 d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.LockMessageStatus).Where(item => true)
                     .Select(item => item).ObserveOn(RxApp.MainThreadScheduler).Subscribe(status =>
                {
                    if (status == Core.Enums.LockMessageStatus.UNKNOWN)
                    {
                        lblCurrentStatus.Content = "FAILED";
                    }
                    else
                    {
                        lblCurrentStatus.Content = status.GetDescription();
                    }
                }));

                // Builds the text from both bundle counts, so a change to either one refreshes it;
                // for example, 3 and 10 give "Receiving Logs: 3 of 10".
                d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.CurrentResponseBundleCount,
                                y => y.ViewModel.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount,
                                (x, y) =>
                                    string.Format("Receiving Logs: {0} of {1}", x, y))
                    .BindTo(this, v => v.lblProgressStatus.Content));

                d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.CurrentResponseBundleCount,
                                y => y.ViewModel.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount,
                                (x, y) =>
                                    string.Format("Receiving Logs: {0} of {1}", x, y))
                    .BindTo(this, v => v.syncResponseProgressBar.ToolTip));

                // The progress label is visible only while bundles are still expected: 3 of 10
                // shows it, while 10 of 10 or 0 of 0 hides it.
                d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.CurrentResponseBundleCount, y => y.ViewModel.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount,
                                (x, y) => y > x && y > 0)
                    .BindTo(this, v => v.lblProgressStatus.Visibility));

                // The status label is the counterpart and shows only when the counts match, so 0
                // of 0 before any logs and 10 of 10 after all of them both show the status.
                d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.CurrentResponseBundleCount, y => y.ViewModel.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount,
                                (x, y) => y == x)
                    .BindTo(this, v => v.lblCurrentStatus.Visibility));

                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.CurrentMessageUnionNumber, v => v.syncProgressBar.Value));

                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.TotalMessageUnionCount, v => v.syncProgressBar.Maximum));

                // The union bar appears only for multi-part messages that expect no response
                // bundles; 5 unions with 0 bundles shows it, and a single union hides it.
                d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.TotalMessageUnionCount, y => y.ViewModel.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount,
                                (tmu_count, ter_count) => (tmu_count > 1 && ter_count == 0))
                    .BindTo(this, v => v.syncProgressBar.Visibility));

                d(this.WhenAnyValue(x => x.ViewModel.LastLockMessageTrackerItem.CurrentMessageUnionNumber,
                                y => y.ViewModel.LastLockMessageTrackerItem.TotalMessageUnionCount,
                                (x, y) =>
                                    string.Format("{0} of {1}", x, y))
                    .BindTo(this, v => v.syncProgressBar.ToolTip));

                
                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.CurrentResponseBundleCount, v => v.syncResponseProgressBar.Value));

                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount, v => v.syncResponseProgressBar.Maximum));

                // A single expected bundle gives 1, which is not above 1, so the response bar
                // stays collapsed.
                d(this.OneWayBind(ViewModel, vm => vm.LastLockMessageTrackerItem.TotalExpectedReponseBundleCount, v => v.syncResponseProgressBar.Visibility, x => x > 1 ? Visibility.Visible : Visibility.Collapsed));
                
            });
        }
    }
}
