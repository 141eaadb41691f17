/*
 * A WPF user control for viewing and editing the cloud and mobile credential settings exposed by
 * an ICloudConfigurationViewModel. When the control activates, ReactiveUI bindings link each input
 * two ways to a view model property and enable the input only when HasManagementPermissions is
 * true. Commands are bound to the save, rebuild, cancel and reload buttons. The IsLoading and
 * HasLoadingErrors flags choose between the loading ring, the reload button, the error icon and
 * the settings panel.
 */
using Sytaro.LandeLin.ViewModels;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for CloudConfigurationView.xaml
    /// </summary>
    public partial class CloudConfigurationView : UserControl, IViewFor<ICloudConfigurationViewModel>
    {

        public CloudConfigurationView()
        {
            InitializeComponent();
            // The block runs on each activation; handing every subscription to d disposes it on
            // deactivation, so bindings do not pile up when the control is shown again.
            this.WhenActivated(d =>
            {
                // Mirrors ViewModel into DataContext, so plain XAML bindings resolve against the
                // same view model and follow it when it is replaced.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.Bind(this.ViewModel, vm => vm.IsEnabled, v => v.cbIsEnabled.IsChecked));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.cbIsEnabled.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.AcsName, v => v.tbAcsName.Text));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.tbAcsName.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.Host, v => v.tbHost.Text));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.tbHost.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.McAcsId, v => v.tbMcAcsId.Text));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.tbMcAcsId.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.McToken, v => v.tbMcToken.Text));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.tbMcToken.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.IntegratorIdString, v => v.tbIntegratorId.Text));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.tbIntegratorId.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.ForceOnline, v => v.cbForceOnline.IsChecked));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.cbForceOnline.IsEnabled));

                d(this.Bind(this.ViewModel, vm => vm.McRevalidationIntervalHours, v => v.tbRevalidationIntervalHours.Value));
                // Reads ViewModel once at activation, so this observable follows the view model
                // present then. The interval box is enabled only when ForceOnline is off and
                // permissions are granted; ForceOnline true gives false whatever the permissions.
                var allowsManualRevalidation = this.ViewModel.WhenAnyValue(vm => vm.ForceOnline, vm => vm.HasManagementPermissions,
                    (forceOnline, hasManagementPermissions) => !forceOnline && hasManagementPermissions);
                d(allowsManualRevalidation.BindTo(this, v => v.tbRevalidationIntervalHours.IsEnabled));

                d(this.BindCommand(this.ViewModel, vm => vm.UpdateSettingsCommand, v => v.btnSaveAndSync));
                d(this.BindCommand(this.ViewModel, vm => vm.RebuildAndSyncCommand, v => v.btnRebuildAndSync));
                d(this.BindCommand(this.ViewModel, vm => vm.CancelSyncCommand, v => v.btnCancelSync));
                // A bool bound to Visibility goes through ReactiveUI's boolean-to-visibility
                // conversion, so false hides the button.
                d(this.OneWayBind(this.ViewModel, vm => vm.CanSync, v => v.btnRebuildAndSync.Visibility));
                d(this.OneWayBind(this.ViewModel, vm => vm.CanCancelSync, v => v.btnCancelSync.Visibility));

                // Status, issue summary and issue details are shown only while the mobile
                // credential settings are enabled.
                d(this.OneWayBind(this.ViewModel, vm => vm.MobileCredentialSettings.IsEnabled, v => v.lblStatus.Visibility));
                d(this.OneWayBind(this.ViewModel, vm => vm.MobileCredentialSettings.IsEnabled, v => v.lblIssues.Visibility));
                d(this.OneWayBind(this.ViewModel, vm => vm.MobileCredentialSettings.IsEnabled, v => v.rtbIssuesDetail.Visibility));

                d(this.OneWayBind(this.ViewModel, vm => vm.MobileCredentialStatusMessage, v => v.lblStatus.Content));
                d(this.OneWayBind(this.ViewModel, vm => vm.IssuesMessage, v => v.lblIssues.Content));
                d(this.OneWayBind(this.ViewModel, vm => vm.IssuesMessageDetails, v => v.rtbIssuesDetail.Document));

                d(this.OneWayBind(this.ViewModel, vm => vm.IsLoading, v => v.ctrlLoadingRing.Visibility));
                d(this.OneWayBind(this.ViewModel, vm => vm.HasLoadingErrors, v => v.btnReload.Visibility));
                d(this.BindCommand(this.ViewModel, vm => vm.GetSettingsCommand, v => v.btnReload));
                // The settings panel shows only when neither flag is set; IsLoading false with
                // HasLoadingErrors true gives Collapsed.
                d(this.WhenAnyValue(x => x.ViewModel.IsLoading, x => x.ViewModel.HasLoadingErrors,
                    (isLoading, hasLoadingErrors) => isLoading || hasLoadingErrors ? Visibility.Collapsed : Visibility.Visible)
                    .BindTo(this, v => v.pnlCloudSettings.Visibility));
                // This writes the same ring Visibility as the IsLoading binding above, so
                // whichever flag changed last decides; with errors present the ring is hidden.
                d(this.OneWayBind(ViewModel, vm => vm.HasLoadingErrors, v => v.ctrlLoadingRing.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.HasLoadingErrors, v => v.iconServerUnavailable.Visibility));


            });
        }

        /// <summary>
        /// Backed by ViewModelProperty so it can be set from XAML and raises the change
        /// notifications that WhenAnyValue observes.
        /// </summary>
        public ICloudConfigurationViewModel ViewModel
        {
            get { return (ICloudConfigurationViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ICloudConfigurationViewModel), typeof(CloudConfigurationView));

        /// <summary>
        /// The untyped IViewFor member forwards to the typed property; its setter casts, so a value
        /// of any other type throws InvalidCastException while null passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return this.ViewModel; }
            set { this.ViewModel = (ICloudConfigurationViewModel)value; }
        }
    }
}
