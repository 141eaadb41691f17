/*
 * Binds an edit-controller view model to a WPF form for the controller's name, external id,
 * enabled and trusted flags, address override, status, assigned doors and firmware. It also
 * answers the view model's interactions with MahApps message dialogs. All bindings and handlers
 * are created inside WhenActivated, so they exist while the view is active and are disposed
 * together when it deactivates. ViewModel is a dependency property that ReactiveUI sets through
 * IViewFor, and the interaction handlers read its members directly, so it must be assigned before
 * activation. Each handler turns the user's button choice into a bool that goes back to the
 * awaiting view model.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Client.Entities;
using MahApps.Metro.Controls;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using MahApps.Metro.Controls.Dialogs;
using Splat;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditControllerGeneralView.xaml
    /// </summary>
    public partial class EditControllerGeneralView : UserControl, IViewFor<IEditControllerGeneralViewModel>
    {
        /// <summary>
        /// Holds the subscription returned by WhenActivated; the per-activation bindings are
        /// tracked separately through the d callback.
        /// </summary>
        private CompositeDisposable disposables;
        public EditControllerGeneralView()
        {
            InitializeComponent();
            // Created before WhenActivated runs, because the following statement adds the
            // activation subscription to it.
            disposables = new CompositeDisposable();

            // The lambda runs on each activation, and every IDisposable passed to d is disposed on
            // deactivation, so bindings do not pile up when the view is re-shown.
            this.disposables.Add(this.WhenActivated(d =>
            {
                // Two-way: edits in the text box are written to Controller.Name, and changes to
                // the name in the view model refresh the box.
                d(this.Bind(ViewModel, vm => vm.Controller.Name, v => v.txtControllerName.Text));
                // HasManagementPermissions drives IsEnabled for this field, with
                // BooleanToVisibilityHint.Inverse passed as the conversion hint; the same pattern
                // repeats for the other editable fields.
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.txtControllerName.IsEnabled, BooleanToVisibilityHint.Inverse, null));
                d(this.Bind(ViewModel, vm => vm.Controller.ExternalId, v => v.txtExternalId.Text));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.txtExternalId.IsEnabled, BooleanToVisibilityHint.Inverse, null));
                // IsChecked is a nullable bool, so ReactiveUI converts between it and the view
                // model's Enabled value in both directions.
                d(this.Bind(ViewModel, vm => vm.Controller.Enabled, v => v.enabled.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.enabled.IsEnabled, BooleanToVisibilityHint.Inverse, null));
                d(this.Bind(ViewModel, vm => vm.Controller.IsTrusted, v => v.trusted.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.trusted.IsEnabled, BooleanToVisibilityHint.Inverse, null));

                // Unlike the BindCommand calls, this assigns the command object straight to the
                // button's Command property.
                d(this.OneWayBind(ViewModel, vm => vm.UpdateControllerFirmwareCommand, v => v.btnUpdateFirmware.Command));
                d(this.BindCommand(ViewModel, vm => vm.NavigateToFirmwareCommand, v => v.btnAddFirmware));
                
                // Host and port are read-only and disabled unless OverrideAddressInfo is true.
                // Both are two-way bindings, so text typed here flows back to
                // Controller.Host and Controller.Port.
                d(this.OneWayBind(ViewModel, vm => vm.Controller.OverrideAddressInfo, v => v.host.IsReadOnly, b => !b));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.OverrideAddressInfo, v => v.port.IsReadOnly, b => !b));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.OverrideAddressInfo, v => v.host.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.OverrideAddressInfo, v => v.port.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.Controller.Host, v => v.host.Text));
                d(this.Bind(ViewModel, vm => vm.Controller.Port, v => v.port.Text));
                // The status and network labels are one-way, so they only display view model
                // values and never write back.
                d(this.OneWayBind(ViewModel, vm => vm.Controller.Status, v => v.status.Content));
                d(this.OneWayBind(ViewModel, vm => vm.ControllerConnectionInfo.NetworkACSAddress, v => v.networkACSAddress.Content));
                d(this.OneWayBind(ViewModel, vm => vm.ControllerConnectionInfo.NetworkControllerPort, v => v.networkPort.Content));

                // The assigned-door view models become the list's items, so what each row shows
                // depends on the list's item template.
                d(this.OneWayBind(ViewModel, vm => vm.AssignOnlineDoorVMs, v => v.listAssignOnlineDoorVM.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.listAssignOnlineDoorVM.IsEnabled, BooleanToVisibilityHint.Inverse, null));
                d(this.BindCommand(ViewModel, vm => vm.AddAssignedDoorCommand, v => v.btnNewAssignDoor));

                d(this.BindCommand(ViewModel, vm => vm.GetLogFilesCommand, v => v.btnPullDebugLogs));
                d(this.BindCommand(ViewModel, vm => vm.GetControllerPasswordCommand, v => v.btnGetControllerPassword));
                d(this.OneWayBind(ViewModel, vm => vm.ControllerFirmwares, v => v.cbFirmwareVersions.ItemsSource));

                // Two-way on SelectedValue: choosing a firmware entry updates
                // ControllerFirmwareId, and setting that id in the view model moves the selection.
                d(this.Bind(ViewModel, vm => vm.ControllerFirmwareId, v => v.cbFirmwareVersions.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.cbFirmwareVersions.IsEnabled, BooleanToVisibilityHint.Inverse, null));

                // With the Inverse hint, IsNew true maps to Collapsed and false to Visible, so the
                // firmware section is shown only for an existing controller; lines through 72
                // apply the same rule to the advanced section.
                d(this.OneWayBind(ViewModel, vm => vm.Controller.IsNew, v => v.titleFirmwareSettings.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.IsNew, v => v.lblCurrentFirmware.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.IsNew, v => v.lblFirmwareRawVersion.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.IsNew, v => v.pnlUpdateFirmware.Visibility, BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel, vm => vm.Controller.IsNew, v => v.titleAdvanced.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Controller.IsNew, v => v.pnlAdvanced.Visibility, BooleanToVisibilityHint.Inverse));
               
                d(this.BindCommand(ViewModel, vm => vm.RestartControllerCommand, v => v.btnRestartController));
                d(this.BindCommand(ViewModel, vm => vm.GenerateNewPasswordCommand, v => v.btnGenerateNewPassword));

                //Save message handling
                d(this.ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    // Dialogs are attached to the application's main window, accessed as a
                    // MetroWindow, which MahApps' DialogManager uses as the dialog host.
                    var mainWindow = System.Windows.Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                    // The button caption is looked up in the current translation culture, so it
                    // follows language changes made at runtime.
                    var settings = new MetroDialogSettings() { AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture), ColorScheme = MetroDialogColorScheme.Theme };
                    var result = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(mainWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("ControllerSaved", TranslationSource.Instance.CurrentCulture),
                        string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("ControllerSavedDesc", TranslationSource.Instance.CurrentCulture)), MessageDialogStyle.Affirmative, settings);
                   
                    // Only the affirmative button yields true; any other dialog result yields
                    // false.
                    if (result == MessageDialogResult.Affirmative)
                        interaction.SetOutput(true);
                    else
                        interaction.SetOutput(false);
                }));

                //Upgraded firmware on controller handling
                d(this.ViewModel.UpdateControllerFirmwareComplete.RegisterHandler(async interaction =>
                {
                    string title = "";
                    string message = "";
                    // Input true selects the Success texts and any other input selects the Error
                    // texts; both cases then show the same single-button dialog.
                    if (interaction.Input == true)
                    {
                        title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Success", TranslationSource.Instance.CurrentCulture);
                       message = Sytaro.Core.Properties.Resources.ResourceManager.GetString("ControllerSuccess", TranslationSource.Instance.CurrentCulture);
                    }
                    else
                    {
                        title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Error", TranslationSource.Instance.CurrentCulture);
                        message = Sytaro.Core.Properties.Resources.ResourceManager.GetString("ControllerFirmwareError", TranslationSource.Instance.CurrentCulture);
                    }

                    var mainWindow = System.Windows.Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                    var settings = new MetroDialogSettings() { AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture), ColorScheme = MetroDialogColorScheme.Theme };
                    // The dialog only has an OK button, yet the handler still reports whether it
                    // ended with the affirmative result.
                    var result = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(mainWindow, title, message, MessageDialogStyle.Affirmative, settings);

                    if (result == MessageDialogResult.Affirmative)
                        interaction.SetOutput(true);
                    else
                        interaction.SetOutput(false);
                }));

                //Pwd handling
                d(this.ViewModel.ControllerPasswordConfirmation.RegisterHandler(async interaction =>
                {
                    // The password arrives as the interaction input and is shown as the dialog's
                    // message text.
                    var mainWindow = System.Windows.Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                    // The affirmative button is labelled Copy and the negative one Close, so true
                    // means the user chose Copy; the view itself does nothing with the text beyond
                    // returning that choice.
                    var settings = new MetroDialogSettings() { AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Copy", TranslationSource.Instance.CurrentCulture), 
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Close", TranslationSource.Instance.CurrentCulture), ColorScheme = MetroDialogColorScheme.Theme };
                    var result = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(mainWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("ControllerPassword", TranslationSource.Instance.CurrentCulture),
                        string.Format("{0}", interaction.Input), MessageDialogStyle.AffirmativeAndNegative, settings);

                    if (result == MessageDialogResult.Affirmative)
                        interaction.SetOutput(true);
                    else
                        interaction.SetOutput(false);
                }));

                //Pwd handling
                d(this.ViewModel.GenerateNewPasswordConfirmation.RegisterHandler(async interaction =>
                {
                    var mainWindow = System.Windows.Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                    // The Continue caption and the dialog title are literal strings, while the
                    // Cancel caption comes from the localized resources.
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = "Continue",
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Cancel", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    // The interaction input is used as the dialog message, so the view model
                    // supplies the prompt text.
                    var result = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(mainWindow, "Generate New Password",
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);

                    // True means the user chose Continue; cancelling or closing returns false.
                    if (result == MessageDialogResult.Affirmative)
                        interaction.SetOutput(true);
                    else
                        interaction.SetOutput(false);
                }));

            }));
        }

        /// <summary>
        /// Registering ViewModel as a dependency property lets XAML bind or set it; it defaults to
        /// null until assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(IEditControllerGeneralViewModel),
            typeof(EditControllerGeneralView),
            new PropertyMetadata(null));

        public IEditControllerGeneralViewModel ViewModel
        {
            // Reads the value stored in the dependency property, cast to the view model interface.
            get => (IEditControllerGeneralViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        /// <summary>
        /// Explicit interface implementation used by ReactiveUI; the setter's cast accepts null but
        /// throws InvalidCastException for an object of another type.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditControllerGeneralViewModel)value;
        }

        /// <summary>
        /// Joins the integers with comma and space, so { 1, 2, 3 } becomes "1, 2, 3", and an empty
        /// array gives an empty string.
        /// </summary>
        private string getStringFromArray(int[] value)
        {
            return String.Join(", ", value);
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
