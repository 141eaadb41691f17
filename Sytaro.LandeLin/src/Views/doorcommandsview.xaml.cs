/*
 * Wires the door command buttons to the view model while the control is active. The whole button
 * panel is enabled only while the door is online and connectable. Each button runs its command,
 * and its visibility follows a matching capability flag. The lockdown confirmation interaction is
 * answered with a localized yes/no dialog on the application's main window. All bindings and the
 * handler are disposed when the view deactivates.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views;
public partial class DoorCommandsView : ReactiveUserControl<ISimpleDoorViewModel>
{
    public DoorCommandsView()
    {
        this.InitializeComponent();
        // Every binding and the interaction handler are added to d, so deactivating the view
        // removes them together.
        this.WhenActivated(d =>
        {
            this.OneWayBind(ViewModel, vm => vm.IsOnlineAndConnectable, v => v.stackPanel.IsEnabled)
                .DisposeWith(d);
            this.BindCommand(ViewModel, vm => vm.LockdownOnlineDoorCommand, v => v.btnLockdown)
                .DisposeWith(d);
            // ReactiveUI's default converter turns the bool into Visibility, with true as Visible
            // and false as Collapsed.
            this.OneWayBind(ViewModel, vm => vm.CanLockdown,
                                  v => v.btnLockdown.Visibility)
                .DisposeWith(d);
            // ViewModel! assumes a view model is already set on activation. The bool output set
            // below is the answer the view model receives when it asks to confirm a lockdown.
            ViewModel!.ConfirmLockdown.RegisterHandler(async interaction =>
            {
                // The host window is looked up on each request rather than once per activation.
                var metroWindow = Application.Current.MainWindow as MetroWindow;

                // Button captions are read with the current translation culture at the time of
                // each prompt, so a language change shows on the next confirmation.
                var settings = new MetroDialogSettings()
                {
                    AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                    NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                    ColorScheme = MetroDialogColorScheme.Theme,
                };

                var result = await DialogManager.ShowMessageAsync(metroWindow,
                                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorConfirmLockdown", TranslationSource.Instance.CurrentCulture),
                                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorConfirmLockdownDesc", TranslationSource.Instance.CurrentCulture),
                                        MessageDialogStyle.AffirmativeAndNegative,
                                        settings);

                // Only the affirmative button confirms; any other dialog result counts as
                // declined.
                interaction.SetOutput(result == MessageDialogResult.Affirmative);

            }).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.CancelLockdownOnlineDoorCommand, v => v.btnCancelLockdown)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.CanCancelLockdown,
                                  v => v.btnCancelLockdown.Visibility)
                .DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.QuickUnlockOnlineDoorCommand, v => v.btnQuickUnlock)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.CanQuickUnlock,
                                  v => v.btnQuickUnlock.Visibility)
                .DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.ToggleOnlineDoorCommand, v => v.btnToggle)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.CanToggle,
                                  v => v.btnToggle.Visibility)
                .DisposeWith(d);
            this.BindCommand(ViewModel, vm => vm.GetLockStateCommand, v => v.btnGetLockState)
                .DisposeWith(d);
            this.OneWayBind(ViewModel, vm => vm.CanGetLockState,
                                  v => v.btnGetLockState.Visibility)
                .DisposeWith(d);
        });
    }
}
