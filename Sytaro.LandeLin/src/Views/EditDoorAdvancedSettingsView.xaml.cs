/*
 * Binds a door's advanced-settings editor to its view model and answers the view model's requests
 * for dialogs. While the view is active, WhenActivated wires each named XAML control to a
 * view-model property, command or child view model. Every binding and handler is registered
 * through `d`, so all of them are disposed together when the view deactivates. The view also shows
 * a message box for each failed firmware-update result, and runs the firmware-upload check on
 * activation. It registers handlers for two interactions, reset choice and save confirmation,
 * which show Metro dialogs and pass the user's answer back to the view model.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Core.Properties;
using ReactiveUI;
using MahApps.Metro.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditDoorAdvancedSettingsView.xaml
    /// </summary>
    public partial class EditDoorAdvancedSettingsView : UserControl, IViewFor<IEditDoorAdvancedSettingsViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel. No metadata is given, so the default is null, and setting
        /// it through SetValue raises the change notifications that WhenAnyValue(x =&gt;
        /// x.ViewModel) observes.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(IEditDoorAdvancedSettingsViewModel), typeof(EditDoorAdvancedSettingsView));

        /// <summary>
        /// Typed accessor over the dependency property, used by every Bind/OneWayBind call below
        /// and by ReactiveUI's view location.
        /// </summary>
        public IEditDoorAdvancedSettingsViewModel ViewModel
        {
            get { return (IEditDoorAdvancedSettingsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Untyped IViewFor access used by ReactiveUI. Assigning an object that is not an
        /// IEditDoorAdvancedSettingsViewModel throws InvalidCastException here.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (IEditDoorAdvancedSettingsViewModel)value; }

        public EditDoorAdvancedSettingsView()
        {
            // Creates the named controls (dateInstallationDate, ctrl…, txt…, combo…) that the
            // activation block binds to by field name.
            InitializeComponent();

            // Runs each time the control is activated. Everything passed to `d` is disposed on
            // deactivation, so bindings never outlive the visible view and are rebuilt on the next
            // activation.
            this.WhenActivated(d =>
            {
                // Mirrors ViewModel into DataContext so plain XAML {Binding} expressions resolve
                // against the same object as the ReactiveUI bindings, and follow it when it is
                // replaced.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // Two-way: a date picked in the control is written back to Door.InstallationDate,
                // and changes made in the view model update the picker.
                d(this.Bind(ViewModel, vm => vm.Door.InstallationDate, v => v.dateInstallationDate.SelectedDate));
                // The same HasManagementPermissions flag, with the Inverse hint, is bound to
                // IsEnabled for each settings control in this block. Changing how that flag is
                // computed changes whether all of them can be edited.
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.dateInstallationDate.IsEnabled, BooleanToVisibilityHint.Inverse));
                // Hands a child view model to a nested settings control; that control binds its
                // own contents, so this view only supplies the instance.
                d(this.Bind(ViewModel, vm => vm.SupervisionSeriesResistorVM, v => v.ctrlSupervisionSeriesResistor.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlSupervisionSeriesResistor.IsEnabled, BooleanToVisibilityHint.Inverse));
                // Two-way numeric binding; no converter sits between the control value and
                // MotorRuntimeOverride, so the control shows whatever unit the view-model property
                // holds.
                d(this.Bind(ViewModel, vm => vm.MotorRuntimeOverride, v => v.txtMotorRuntimeOverride.Value));
                d(this.OneWayBind(ViewModel, vm => vm.IsMotorRuntimeOverrideEnabled, v => v.txtMotorRuntimeOverride.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsMotorRuntimeOverrideEnabled, v => v.lblMotorRuntimeOverride.Visibility));
                d(this.Bind(ViewModel, vm => vm.ToggleMaxDelayTimeVM, v => v.ctrlToggleMaxDelayTime.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlToggleMaxDelayTime.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.LockDownMinDelayTimeVM, v => v.ctrlLockDownMinDelayTime.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlLockDownMinDelayTime.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.InteriorLEDLockdownTimeOn, v => v.ctrlInteriorLEDLockdownTimeOn.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlInteriorLEDLockdownTimeOn.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.InteriorLEDLockdownTimeOff, v => v.ctrlInteriorLEDLockdownTimeOff.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlInteriorLEDLockdownTimeOff.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.ExteriorLEDInvalidAccessOnTime, v => v.ctrlExteriorLEDInvalidAccessOnTime.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlExteriorLEDInvalidAccessOnTime.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.ExteriorLEDValidAccessOnTime, v => v.ctrlExteriorLEDValidAccessOnTime.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlExteriorLEDValidAccessOnTime.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.EgressDisableLockdownVM, v => v.ctrlEgressDisableLockdown.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlEgressDisableLockdown.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.PassThroughCancelsLockdownVM, v => v.ctrlPassThroughCancelsLockdown.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlPassThroughCancelsLockdown.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.BeepWithProgrammingVM, v => v.ctrlBeepWithProgramming.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlBeepWithProgramming.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.BeepWhenAccessGrantedVM, v => v.ctrlBeepWhenAccessGranted.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlBeepWhenAccessGranted.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.BeepWhenAccessDeniedVM, v => v.ctrlBeepWhenAccessDenied.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlBeepWhenAccessDenied.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.EnableEventRecordingToCardVM, v => v.ctrlEnableEventRecordingToCard.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlEnableEventRecordingToCard.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.RecordValidAccessAttemptsVM, v => v.ctrlRecordValidAccessAttempts.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlRecordValidAccessAttempts.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.RecordInvalidAccessAttemptsVM, v => v.ctrlRecordInvalidAccessAttempts.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlRecordInvalidAccessAttempts.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.RecordContactPointsVM, v => v.ctrlRecordContactPoints.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlRecordContactPoints.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.RecordLockEventsVM, v => v.ctrlRecordLockEvents.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlRecordLockEvents.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.RecordCommunicationsVM, v => v.ctrlRecordCommunications.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlRecordCommunications.IsEnabled, BooleanToVisibilityHint.Inverse));
                // BindCommand invokes SaveCommand on the control's default event and reflects the
                // command's CanExecute, unlike the OneWayBind to Command used for the reset and
                // key buttons.
                d(this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.keySave));
                // The custom-field control gets Door.CustomFields as its DataContext, so its inner
                // XAML bindings resolve against that collection rather than this view model.
                d(this.OneWayBind(ViewModel, vm => vm.Door.CustomFields, v => v.customFields.DataContext));
                // Shows or collapses the custom-field area from Door.HasCustomFields.
                d(this.OneWayBind(ViewModel, vm => vm.Door.HasCustomFields, v => v.customFields.Visibility));
                d(this.Bind(ViewModel, vm => vm.AuditOverwritePolicyVM, v => v.ctrlAuditOverwritePolicy.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlAuditOverwritePolicy.IsEnabled, BooleanToVisibilityHint.Inverse));
                // Binds the command object directly to the button's Command property; WPF then
                // enables the button from the command's CanExecute.
                d(this.OneWayBind(ViewModel, vm => vm.ResetDoorCommand, v => v.btnResetDoor.Command));
                d(this.OneWayBind(ViewModel, vm => vm.RollBundleKeyCommand, v => v.btnRollBundleKey.Command));
                d(this.OneWayBind(ViewModel, vm => vm.RollBLEKeyCommand, v => v.btnRollBLEKey.Command));
                // Executions from this button produce the result codes handled by the subscription
                // further down.
                d(this.BindCommand(ViewModel, vm => vm.UpdateFirmwareCommand, v => v.btnUpdateFirmware));
                // An explicit selector converts the flag to Visible or Collapsed, so the whole
                // firmware panel takes no space when IsBridgeAvailable is false.
                d(this.OneWayBind(ViewModel, vm => vm.IsBridgeAvailable, v => v.pnlFirmware.Visibility, x => x ? Visibility.Visible : Visibility.Collapsed));
                // The user's pick is stored as SelectedFirmwareId through SelectedValue, not as
                // the item object itself.
                d(this.Bind(ViewModel, vm => vm.SelectedFirmwareId, v => v.comboFirmwareSelector.SelectedValue));
                // Replacing LockFirmwareList swaps the combo's items.
                d(this.OneWayBind(ViewModel, vm => vm.LockFirmwareList, v => v.comboFirmwareSelector.ItemsSource));
                // Shows the lock's reported firmware version as raw content, with no formatting.
                d(this.OneWayBind(ViewModel, vm => vm.DoorExtendedProperties.LockFirmwareVersion, v => v.lblFirmwareRawVersion.Content));
                // One-way only: the status view receives the view model but never writes a
                // different one back.
                d(this.OneWayBind(ViewModel, vm => vm.FirmwarePushDoorStatusVM, v => v.firmwarePushDoorStatusView.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.IsSwitchTech, v => v.gridLockdown.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.IsSwitchTech, v => v.gridCardEventRecording.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.IsSwitchTech, v => v.gridKeyManagement.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.IsSwitchTech, v => v.lblDoorAuditOverwrite.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.IsSwitchTech, v => v.ctrlAuditOverwritePolicy.Visibility, BooleanToVisibilityHint.Inverse));

                // Begin Extended Door Settings
                d(this.Bind(ViewModel, vm => vm.Door.EgressCancelsLockedState, v => v.cbEgressCancelsLockedState.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Door.RequireDoorPositionForEgress, v => v.cbRequireDoorPositionForEgress.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EgressCancelsLockedState, v => v.cbRequireDoorPositionForEgress.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EgressCancelsLockedState, v => v.lblRequireDoorPositionForEgress.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EgressCancelsLockedState, v => v.infoRequireDoorPositionForEgress.Visibility));
                // Plain two-way checkbox bindings to Door flags; a null IsChecked from a
                // three-state box would have to fit the target property type.
                d(this.Bind(ViewModel, vm => vm.Door.EnableSinglePresentationToggle, v => v.cbSinglePresentationToggle.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Door.EnableExteriorLockedLEDNotification, v => v.cbEnableExteriorLockedLEDNotification.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Door.EnableInteriorLockedLEDNotification, v => v.cbEnableInteriorLockedLEDNotification.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.lblLockedLEDNotificationSettings.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.txtLockedLEDIlluminationTime.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.lblLockedLEDIlluminationTime.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.lblLockedLEDDelayTime.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.txtLockedLEDIlluminationDelaySeconds.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.lblLockedLEDColor.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedNotificationEnabled, v => v.comboLockedLEDColorSelector.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.lblUnlockedLEDNotificationsSettings.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.txtUnlockedLEDIlluminationTime.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.lblUnlockedLEDIlluminationTime.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.lblUnlockedLEDDelayTime.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.txtUnlockedLEDIlluminationDelaySeconds.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.lblUnlockedLEDColor.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUnlockedNotificationEnabled, v => v.comboUnlockedLEDColorSelector.Visibility));
                d(this.Bind(ViewModel, vm => vm.Door.EnableExteriorUnlockedLEDNotification, v => v.cbEnableExteriorUnlockedLEDNotification.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Door.EnableInteriorUnlockedLEDNotification, v => v.cbEnableInteriorUnlockedLEDNotification.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.cbCancelButtonLockedStateTimer.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.lblButtonPressResetsUnlockTimer.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.cbButtonPressResetsUnlockTimer.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.lblEnableUnlockWarning.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.cbEnableUnlockWarning.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.lblLockCancelTimerSeconds.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Door.EnableLockedStateCancelTimer, v => v.txtLockCancelTimerSeconds.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.lblLockCancelWarningTimerSeconds.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.txtLockCancelWarningTimerSeconds.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.lblLockCancelWarningLEDIlluminatedTimeMS.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.txtLockCancelWarningLEDIlluminatedTimeMS.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.lblLockCancelWarningLEDOffTimeMS.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.txtLockCancelWarningLEDOffTimeMS.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.lblLockCancelWarningLEDColorSelector.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLockedStateCancelWarningEnabled, v => v.comboLockCancelWarningLEDColorSelector.Visibility));
                // Collapses the whole extended-functions grid when
                // IsExtendedLockFunctionsAvailable is false, hiding every control bound in this
                // section at once.
                d(this.OneWayBind(ViewModel, vm => vm.IsExtendedLockFunctionsAvailable, v => v.gridExtendedLockFunctions.Visibility));
                d(this.Bind(ViewModel, vm => vm.Door.ButtonResetsUnlockTimer, v => v.cbButtonPressResetsUnlockTimer.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Door.EnableUnlockTimerExpirationWarning, v => v.cbEnableUnlockWarning.IsChecked));
                // Numeric values pass straight between control and Door with no scaling; the
                // view-model property's unit is exactly what the user types.
                d(this.Bind(ViewModel, vm => vm.Door.UnlockedNotificationOnTimeMS, v => v.txtUnlockedLEDIlluminationTime.Value));
                d(this.Bind(ViewModel, vm => vm.Door.UnlockedNotificationDelaySeconds, v => v.txtUnlockedLEDIlluminationDelaySeconds.Value));
                d(this.Bind(ViewModel, vm => vm.Door.LockedNotificationOnTimeMS, v => v.txtLockedLEDIlluminationTime.Value));
                d(this.Bind(ViewModel, vm => vm.Door.LockedNotificationDelaySeconds, v => v.txtLockedLEDIlluminationDelaySeconds.Value));
                // SelectedItem is bound to the mask value itself, so a selection only shows when
                // the combo's items contain a value equal to the stored mask.
                d(this.Bind(ViewModel, vm => vm.Door.LockedNotificationColorMask, v => v.comboLockedLEDColorSelector.SelectedItem));
                d(this.Bind(ViewModel, vm => vm.Door.UnlockedNotificationColorMask, v => v.comboUnlockedLEDColorSelector.SelectedItem));
                d(this.Bind(ViewModel, vm => vm.Door.LockCancelWarningColorMask, v => v.comboLockCancelWarningLEDColorSelector.SelectedItem));
                d(this.Bind(ViewModel, vm => vm.Door.LockCancelTimerSeconds, v => v.txtLockCancelTimerSeconds.Value));
                d(this.Bind(ViewModel, vm => vm.Door.LockCancelWarningTimerSeconds, v => v.txtLockCancelWarningTimerSeconds.Value));
                d(this.Bind(ViewModel, vm => vm.Door.LockCancelWarningLEDOnTimeMS, v => v.txtLockCancelWarningLEDIlluminatedTimeMS.Value));
                d(this.Bind(ViewModel, vm => vm.Door.LockCancelWarningLEDDelayMS, v => v.txtLockCancelWarningLEDOffTimeMS.Value));
                // Lockdown LED settings follow the same child-view-model and permission pattern as
                // the settings at the top of this block.
                d(this.Bind(ViewModel, vm => vm.EnableInteriorLockdownLEDNotificationVM, v => v.ctrlEnableInteriorLockdownLEDNotification.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlEnableInteriorLockdownLEDNotification.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.EnableExteriorLockdownLEDNotificationVM, v => v.ctrlEnableExteriorLockdownLEDNotification.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlEnableExteriorLockdownLEDNotification.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.LockdownLEDColorMaskWithDefaultVM, v => v.ctrlLockdownLEDColorSelector.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.ctrlLockdownLEDColorSelector.IsEnabled, BooleanToVisibilityHint.Inverse));

                // Subscribes to the results of UpdateFirmwareCommand. This reads ViewModel
                // directly, so a view model must already be set when the view activates. Result
                // codes not listed in the switch show nothing.
                d(ViewModel.UpdateFirmwareCommand.Subscribe((FirmwareUpdateResultCodes result) =>
                {
                    // Example: a run that returns WRONG_FIRMWARE_FOR_LEGACY_DEVICE reaches the
                    // third case and shows the 1.x.x message.
                    switch(result)
                    {
                        case FirmwareUpdateResultCodes.FIRMWARE_NOT_SUPPORTED:
                            {
                                // MessageBox.Show is modal and blocks this handler until
                                // dismissed; the returned button result is discarded.
                                _ = MessageBox.Show("Pushing this exterior lock firmware is currently not supported for this lock version. Please use a mobile programming device to perform this firmware update.", "Firmware Update Not Supported");
                            }
                            break;

                        // The message for this case tells the user the device needs 3.x.x firmware
                        // or later.
                        case FirmwareUpdateResultCodes.WRONG_FIRMWARE_FOR_DEVICE:
                            {
                                _ = MessageBox.Show("The selected firmware is not supported on this device. This device only supports 3.x.x firmware or greater.", "Firmware Update Not Supported");
                            }
                            break;

                        case FirmwareUpdateResultCodes.WRONG_FIRMWARE_FOR_LEGACY_DEVICE:
                            {
                                _ = MessageBox.Show("The selected firmware is not supported on this device. This device only supports 1.x.x firmware updates.", "Firmware Update Not Supported");
                            }
                            break;

                        // Server-side failures get a generic message; the details are only in the
                        // server logs.
                        case FirmwareUpdateResultCodes.SERVER_ERROR:
                            {
                                _ = MessageBox.Show("A error occurred attempting firmware update. Check server logs for more details.", "Firmware Update Error");
                            }
                            break;

                    }
                }));

                // WhenAnyValue emits the current command at once and again whenever the command
                // instance changes. Each value becomes Unit and is fed to InvokeCommand, so the
                // upload check runs on every activation, but only when the command reports it can
                // execute.
                d(this.WhenAnyValue(x => x.ViewModel.CheckForUploadingFirmwareCommand).Select(x => Unit.Default).InvokeCommand(this.ViewModel.CheckForUploadingFirmwareCommand));

                // Answers the view model's reset request with one of three options. The async
                // handler finishes only after the dialog closes, so the view model's Handle call
                // resumes with the chosen value.
                d(this.ViewModel.ResetForNewHardwareDialog.RegisterHandler((async interaction =>
                {
                    // The dialog is hosted in the application's main window, taken as a
                    // MetroWindow.
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    // Button captions come from resources in the current UI culture: affirmative
                    // means hardware reset, negative a normal reset, and the auxiliary button
                    // cancels.
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorResetHardware", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorResetNormal", TranslationSource.Instance.CurrentCulture),
                        FirstAuxiliaryButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorResetCancel", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    // Waits for the three-button dialog; the result identifies which button closed
                    // it.
                    var r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorResetForHardware", TranslationSource.Instance.CurrentCulture),
                        string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorResetForHardwareDesc", TranslationSource.Instance.CurrentCulture)),
                        MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);

                    // CANCEL is the default, so the auxiliary button, or any result other than
                    // Affirmative or Negative, ends up as a cancel.
                    ResetOptions option = ResetOptions.CANCEL;

                    if (r == MessageDialogResult.Affirmative)
                    {
                        option = ResetOptions.RESET_FOR_NEW_HARDWARE;
                    }
                    if (r == MessageDialogResult.Negative)
                    {
                        option = ResetOptions.RESET;
                    }

                    // Completes the interaction. If no option were set, the view model's Handle
                    // would not receive a value.
                    interaction.SetOutput(option);
                })));

                // Confirms a completed save with a single localized OK button.
                d(this.ViewModel.SaveConfirmation.RegisterHandler((async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    // The title and message are looked up in the current culture at the moment the
                    // dialog opens, so a language change applies to the next save.
                    var r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorSavedTitle", TranslationSource.Instance.CurrentCulture),
                        string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorSaved", TranslationSource.Instance.CurrentCulture)),
                        MessageDialogStyle.Affirmative, settings);

                    // Returns true only when OK closed the dialog; any other result reports false
                    // to the view model.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                })));
            });
        }
    }
}
