/*
 * Lists online doors and offers buttons to start or cancel a global lockdown. While the view is
 * active, a timer asks the view model for door state notifications once a second. The view owns no
 * state of its own; everything is bound from `IGlobalLockdownViewModel`.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.ViewModels;
using Splat;


namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for GlobalLockdownView.xaml
    /// </summary>
    public partial class GlobalLockdownView : ReactiveUserControl<IGlobalLockdownViewModel>
    {
        public GlobalLockdownView()
        {
            InitializeComponent();

            // The polling timer is registered with `d`, so it stops when the view deactivates and
            // restarts on the next activation.
            this.WhenActivated(d =>
            {
                // The header's own view model is handed to the nested header view, which binds
                // itself.
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.OnlineDoorVMs, v => v.gridDoors.ItemsSource));

                // `BindCommand` ties each button's enabled state to its command's CanExecute.
                d(this.BindCommand(ViewModel, vm => vm.GlobalLockdownCommand, v => v.btnGlobalLockdown));
                // The timer fires immediately, with no initial delay, then every second;
                // `InvokeCommand` skips ticks while the command cannot execute.
                d(this.BindCommand(ViewModel, vm => vm.CancelGlobalLockdownCommand, v => v.btnCancelGlobal));

                // Poll the door state every second to keep the displayed state current
                d(Observable
                            .Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1)).Select(x => Unit.Default)
                            .Select(_ => Unit.Default)
                            .InvokeCommand(ViewModel, x => x.GetDoorStateNotificationsCommand));
            });
        }
    }
}
