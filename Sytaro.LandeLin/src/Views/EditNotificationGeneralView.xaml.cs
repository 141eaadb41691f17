/*
 * Hosts the editor for a notification's general settings and connects its named XAML controls to
 * an IEditNotificationGeneralViewModel through ReactiveUI. The constructor loads the XAML. Each
 * time the view is activated, it creates property, visibility and command bindings and registers
 * every one with the activation's disposables, so all of them are released when the view
 * deactivates. Most panel visibility comes from boolean flags on the view model. The view model's
 * SaveConfirmation and ConfirmRemove interactions are answered with MahApps message dialogs shown
 * on the application's main window.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Firmware.Common;
using Sytaro.LandeLin.Converters;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;



namespace Sytaro.LandeLin.Views
{
    public partial class EditNotificationGeneralView : UserControl, IViewFor<IEditNotificationGeneralViewModel>
    {

        public EditNotificationGeneralView()
        {
            // InitializeComponent creates the named controls, so it must run before any binding
            // refers to them.
            this.InitializeComponent();


            // Everything in this block runs again on each activation, and the disposables passed
            // in undo it on deactivation, so bindings never pile up when the view is reused.
            this.WhenActivated(disposables =>
            {
                // DataContext follows ViewModel, so plain XAML bindings resolve against the same
                // view model as the code bindings.
                disposables(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));


                disposables(this.OneWayBind(ViewModel, vm => vm.TimeSchedules, v => v.comboTriggerSchedules.ItemsSource));
                disposables(this.OneWayBind(ViewModel, vm => vm.Recipients, v => v.gridRecipients.ItemsSource));
                disposables(this.OneWayBind(ViewModel, vm => vm.DeviceActions, v => v.gridDeviceActions.ItemsSource));
                disposables(this.OneWayBind(ViewModel, vm => vm.ControllerAuxInputTriggers, v => v.gridControllerAuxTriggers.ItemsSource));
                disposables(this.OneWayBind(ViewModel, vm => vm.NotificationAssistanceButtonTriggers, v => v.gridAssistanceButtonTriggers.ItemsSource));
                // Inverse visibility collapses the recipient panel while the notification is new
                // and shows it once IsNew is false.
                disposables(this.OneWayBind(ViewModel, vm => vm.Notification.IsNew, v => v.recipientPanel.Visibility, BooleanToVisibilityHint.Inverse));
                disposables(this.OneWayBind(ViewModel, vm => vm.Notification.IsNew, v => v.deviceActionPanel.Visibility, BooleanToVisibilityHint.Inverse));
                disposables(this.OneWayBind(ViewModel, vm => vm.ShowAddDoorGroupCommand, v => v.btnAddDoorGroup.Command));
                disposables(this.OneWayBind(ViewModel, vm => vm.ShowAddDoorCommand, v => v.btnAddDoor.Command));
                disposables(this.Bind(ViewModel, vm => vm.Notification.Name, v => v.txtName.Text));
                disposables(this.Bind(ViewModel, vm => vm.Notification.IsPaused, v => v.chkIsPaused.IsChecked));
                disposables(this.OneWayBind(ViewModel, vm => vm.NewControllerAuxInputTriggerCommand, v => v.btnAddControllerInput.Command)); 
                disposables(this.OneWayBind(ViewModel, vm => vm.NewNotificationAssistanceButtonTriggerCommand, v => v.btnAddAssistanceButton.Command)); 

                disposables(this.OneWayBind(ViewModel, vm => vm.TriggerSources, v => v.comboTriggerSource.ItemsSource));


                // Two-way, so choosing a trigger source in the combo sets the view model's
                // selection, and changes from the view model update the combo.
                disposables(this.Bind(ViewModel, vm => vm.SelectedTriggerSource, v => v.comboTriggerSource.SelectedItem)); 
                disposables(this.Bind(ViewModel, vm => vm.Notification.TriggerType, v => v.comboTriggerType.SelectedItem));
                // The chosen schedule is stored through SelectedValue, meaning the combo's value
                // member and not the whole schedule item.
                disposables(this.Bind(ViewModel, vm => vm.Notification.TriggerScheduleId, v => v.comboTriggerSchedules.SelectedValue));
                disposables(this.Bind(ViewModel, vm => vm.Notification.TimeToLive, v => v.timeToLiveUpDown.Value)); 
                disposables(this.Bind(ViewModel, vm => vm.Notification.AdditionalNotificationText, v => v.txtAdditionalNotificationText.Text));
                disposables(this.OneWayBind(ViewModel, vm => vm.BatteryTriggerSelected, v => v.BatteryLevel.Visibility));
                disposables(this.OneWayBind(ViewModel, vm => vm.ExpiringCredentialsSelected, v => v.ExpiringCredentials.Visibility));
                // Both the battery and expiring up-downs edit the same ValueSelected number
                // through the converter, so whichever panel is visible shows and changes that one
                // value.
                disposables(this.Bind(ViewModel, vm => vm.ValueSelected, v => v.batteryLevelUpDown.Value, new CustomIntToDoubleBindingTypeConverter()));
                disposables(this.Bind(ViewModel, vm => vm.ValueSelected, v => v.expiringUpDown.Value, new CustomIntToDoubleBindingTypeConverter()));
                // EventSelected shows the trigger label and schedule combo, while the two Inverse
                // bindings below hide the delivery controls, so the two groups are never visible
                // together.
                disposables(this.OneWayBind(ViewModel, vm => vm.EventSelected, v => v.triggerLabel.Visibility)); 
                disposables(this.OneWayBind(ViewModel, vm => vm.EventSelected, v => v.comboTriggerSchedules.Visibility)); 
                disposables(this.OneWayBind(ViewModel, vm => vm.EventSelected, v => v.deliveryLabel.Visibility, BooleanToVisibilityHint.Inverse));
                disposables(this.OneWayBind(ViewModel, vm => vm.EventSelected, v => v.deliveryStack.Visibility, BooleanToVisibilityHint.Inverse))


 ; 
                // Two-way binding through DeliverySchedule, so the text box follows the view
                // model's DeliverySchedule as its value changes.
                disposables(this.Bind(ViewModel, vm => vm.DeliverySchedule.DeliveryScheduleName, v => v.deliverySchedule.Text));


                // The door filter panel is visible when the door or user event type is selected,
                // unless the trigger source is the assistance button; for example door=true,
                // user=false, source=ASSISTANCE_BUTTON gives false and hides it. Because the chain
                // watches Notification.TriggerSource, replacing Notification also re-evaluates
                // this.
                disposables(this.WhenAnyValue(
            x => x.ViewModel.TriggerEventTypeDoorSelected,
            x => x.ViewModel.TriggerEventTypeUserSelected,
            x => x.ViewModel.Notification.TriggerSource,
            (door, user, triggerSource) => (door | user) && triggerSource != TriggerSource.ASSISTANCE_BUTTON)
                   .BindTo(this, v => v.doorFilterPanel.Visibility, BooleanToVisibilityHint.None));

                disposables(this.OneWayBind(ViewModel, vm => vm.TriggerEventTypeControllerSelected, v => v.controllerFilterPanel.Visibility));
                disposables(this.OneWayBind(ViewModel, vm => vm.TriggerEventTypeAssistanceButtonSelected, v => v.assistanceButtonPanel.Visibility));
                disposables(this.OneWayBind(ViewModel, vm => vm.ShowAddUserCommand, v => v.btnAddUser.Command));
                disposables(this.OneWayBind(ViewModel, vm => vm.ShowAddUserGroupCommand, v => v.btnAddUserGroup.Command));

                // ItemsSource is bound before SelectedItem, so the selected entry can be found
                // among the items; the same order is used for rbActions.
                disposables(this.OneWayBind(ViewModel, vm => vm.ActionTypeSources, v => v.rbActionTypes.ItemsSource));
                disposables(this.Bind(ViewModel, vm => vm.SelectedActionType, v => v.rbActionTypes.SelectedItem));

                disposables(this.OneWayBind(ViewModel, vm => vm.ActionSources, v => v.rbActions.ItemsSource));
                disposables(this.Bind(ViewModel, vm => vm.SelectedAction, v => v.rbActions.SelectedItem));

                // BindCommand links each button's click to the command, and the button's enabled
                // state follows the command's CanExecute.
                disposables(this.BindCommand(ViewModel, vm => vm.NewUserRecipientCommand, v => v.btnAddUserRecipient));
                disposables(this.BindCommand(ViewModel, vm => vm.NewUserGroupRecipientCommand, v => v.btnAddUserGroupRecipient));

                disposables(this.BindCommand(ViewModel, vm => vm.NewDeviceActionCommand, v => v.btnNewDeviceAction));
                disposables(this.BindCommand(ViewModel, vm => vm.EditDeliveryScheduleCommand, v => v.btnEditDeliverySchedule));

                // Requests keyboard focus for this control on each activation.
                this.Focus();

                // Answers the view model's save confirmation with an OK-only dialog whose title
                // and text come from the current culture's resources.
                disposables(this.ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    var dlg = Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;

                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    var r = await dlg.ShowMessageAsync(Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotificationSaved", TranslationSource.Instance.CurrentCulture),
                        string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotificationSavedDesc", TranslationSource.Instance.CurrentCulture)),
                        MessageDialogStyle.Affirmative, settings);

                    // True only when OK was pressed; any other dialog result is reported to the
                    // view model as false.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));

                // Asks before a recipient is removed; the yes and no captions are looked up in the
                // current culture's resources.
                disposables(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var dlg = Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;

                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    var r = await dlg.ShowMessageAsync(
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotificationRecipientDeleteConfirm", TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotificationRecipientDeleteConfirmDesc", TranslationSource.Instance.CurrentCulture),
                        MessageDialogStyle.AffirmativeAndNegative, settings);

                    // Only Yes gives true; No or any other result gives false, so the view model
                    // is told not to remove.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }


        /// <summary>
        /// ViewModel is backed by a dependency property, so it can be set from XAML or by WPF
        /// binding and still raise the change that WhenAnyValue watches.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register(nameof(ViewModel), typeof(IEditNotificationGeneralViewModel), typeof(EditNotificationGeneralView));

        public IEditNotificationGeneralViewModel ViewModel
        {
            get => (IEditNotificationGeneralViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// The non-generic IViewFor.ViewModel used by ReactiveUI; its setter casts directly, so a
        /// value of another type throws InvalidCastException while null passes through.
        /// </summary>
        object IViewFor.ViewModel  // *** explicit interface implementation
        {
            get { return ViewModel; }
            set { ViewModel = (IEditNotificationGeneralViewModel)value; }
        }
    }
}
