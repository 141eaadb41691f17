/*
 * Connects a mobile credentials view model to this WPF control's fields, buttons, labels and
 * credential grid using ReactiveUI bindings that exist only while the control is activated.
 * Settings fields bind two-way, while status, counters and visibility bind one-way. A
 * ConfirmRemove interaction answers the view model with a MahApps Yes/No dialog shown on the main
 * window. Each time a non-null view model is present, its RefreshCommand runs. Each row's Save
 * button saves its own credential user view model.
 */
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sytaro.LandeLin.Views
{
    public partial class ManageMobileCredentialsDynamicView : UserControl, IViewFor<IManageMobileCredentialsDynamicViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, defaulting to null, so WPF can set the view model and
        /// WhenAnyValue sees each change.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IManageMobileCredentialsDynamicViewModel), typeof(ManageMobileCredentialsDynamicView), new PropertyMetadata(null));

        /// <summary>
        /// Typed accessor that reads and writes the dependency property rather than a field.
        /// </summary>
        public IManageMobileCredentialsDynamicViewModel ViewModel
        {
            get => (IManageMobileCredentialsDynamicViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped IViewFor access used by ReactiveUI; the setter casts, so assigning an object of
        /// another type throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageMobileCredentialsDynamicViewModel)value;
        }

        public ManageMobileCredentialsDynamicView()
        {
            // Must run before WhenActivated, because the bindings refer to named controls that
            // InitializeComponent creates.
            InitializeComponent();

            // Every disposable passed to d is disposed on deactivation, and the whole block runs
            // again on the next activation, so no binding outlives the visible control.
            this.WhenActivated(d =>
            {
                // Push the view model into the data context
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                // Bindings for header and settings fields
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                // Two-way bindings: edits in these controls write back to the view model, and view
                // model changes refresh the controls.
                d(this.Bind(ViewModel, vm => vm.IsEnabled, v => v.cbIsEnabled.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AcsName, v => v.tbAcsName.Text));
                d(this.Bind(ViewModel, vm => vm.Host, v => v.tbHost.Text));
                d(this.Bind(ViewModel, vm => vm.McAcsId, v => v.tbMcAcsId.Text));
                d(this.Bind(ViewModel, vm => vm.McToken, v => v.tbMcToken.Text));
                d(this.Bind(ViewModel, vm => vm.IntegratorIdString, v => v.tbIntegratorId.Text));
                d(this.Bind(ViewModel, vm => vm.ForceOnline, v => v.cbForceOnline.IsChecked));
                // Binds to the numeric control's Value property rather than to text.
                d(this.Bind(ViewModel, vm => vm.McRevalidationIntervalHours, v => v.tbRevalidationIntervalHours.Value));

                // Each command drives its button's click and enabled state.
                d(this.BindCommand(ViewModel, vm => vm.UpdateSettingsCommand, v => v.btnSaveAndSync));
                d(this.BindCommand(ViewModel, vm => vm.RebuildAndSyncCommand, v => v.btnRebuildAndSync));
                d(this.BindCommand(ViewModel, vm => vm.CancelSyncCommand, v => v.btnCancelSync));
                // The Visibility bindings use ReactiveUI's boolean-to-visibility conversion, so
                // each button shows only while its flag is true.
                d(this.OneWayBind(ViewModel, vm => vm.CanSync, v => v.btnRebuildAndSync.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.CanCancelSync, v => v.btnCancelSync.Visibility));
                // Inverts the stored settings' ForceOnline flag: when true the interval box is
                // disabled, when false it is editable.
                d(this.OneWayBind(ViewModel, vm => vm.MobileCredentialSettings.ForceOnline, v => v.tbRevalidationIntervalHours.IsEnabled,
                    (x => { return x ? false : true; })));

                // One-way bind to credential counters
                d(this.OneWayBind(ViewModel, vm => vm.AvailableCredentials, v => v.lblAllottedMcs.Content));
                // The counters are shown as label content without formatting.
                d(this.OneWayBind(ViewModel, vm => vm.UsedCredentials, v => v.lblUsedMcs.Content));

                // Over the limit the used count turns red (ARGB 255, 255, 51, 51); otherwise it is
                // white.
                d(this.OneWayBind(ViewModel, vm => vm.UsingTooManyCredentials, v => v.lblUsedMcs.Foreground,
                    GetWarningColorIfTrue));

                // One-way bind for mobile credential status
                d(this.OneWayBind(ViewModel, vm => vm.MobileCredentialSettings.IsEnabled, v => v.lblStatus.Visibility));
                // The status, issues label and issue details all share the same enabled flag, so
                // they appear and disappear together.
                d(this.OneWayBind(ViewModel, vm => vm.MobileCredentialSettings.IsEnabled, v => v.lblIssues.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.MobileCredentialSettings.IsEnabled, v => v.rtbIssuesDetail.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.MobileCredentialStatusMessage, v => v.lblStatus.Content));
                d(this.OneWayBind(ViewModel, vm => vm.IssuesMessage, v => v.lblIssues.Content));
                // The issue details are bound as a whole document for the rich text box.
                d(this.OneWayBind(ViewModel, vm => vm.IssuesMessageDetails, v => v.rtbIssuesDetail.Document));

                // Bind credential users to the DataGrid
                d(this.OneWayBind(ViewModel, vm => vm.CredentialUsers, v => v.gridCredentialUsers.ItemsSource));

                // Permission-based bindings
                d(this.OneWayBind(ViewModel, vm => vm.HasCredentialManagementPermissions, v => v.gridCredentialUsers.IsEnabled,
                    BooleanToVisibilityHint.Inverse));

                // The standard action area is shown only while ShowDefault is true.
                d(this.OneWayBind(ViewModel, vm => vm.ShowDefault, v => v.gridStandardActions.Visibility));

                // Bind text input fields
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));
                // RefreshCommand drives both the reload button and keyRefresh, so they share its
                // enabled state.
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));

                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));
                d(this.BindCommand(ViewModel, vm => vm.NewCredentialCommand, v => v.keyNew));

                // The mobile key settings panel is shown only to users with credential management
                // permissions.
                d(this.OneWayBind(ViewModel, vm => vm.HasCredentialManagementPermissions, v => v.pnlMobileKeySettings.Visibility));
                // Inverse hint: the advanced panel is hidden while settings load and shown once
                // IsLoadingMCSettings is false.
                d(this.OneWayBind(ViewModel, vm => vm.IsLoadingMCSettings, v => v.pnlAdvanced.Visibility, BooleanToVisibilityHint.Inverse));

                // Handle the interaction for removing credentials
                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    // Cast the current window to MetroWindow
                    var wnd = Application.Current.MainWindow as MetroWindow;

                    // Create dialog settings
                    var dialogSettings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    // Show the confirmation dialog asynchronously
                    var result = await DialogManager.ShowMessageAsync(
                        wnd,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("CredentialRemoveConfirm", TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("CredentialRemoveConfirmDesc", TranslationSource.Instance.CurrentCulture),
                        MessageDialogStyle.AffirmativeAndNegative,
                        dialogSettings
                    );

                    // Set the output based on the dialog result
                    interaction.SetOutput(result == MessageDialogResult.Affirmative);
                }));

                // Requests focus on each activation. The pipeline below runs RefreshCommand at
                // once for an existing view model, then again whenever a new non-null one is
                // assigned.
                this.Focus();

                // Invoke the refresh command when the ViewModel becomes valid
                d(this.WhenAnyValue(x => x.ViewModel)
           .Where(x => x != null)
           .Select(_ => Unit.Default)
           .InvokeCommand(this, x => x.ViewModel.RefreshCommand));
            });
        }


        /// <summary>
        /// Relies on the clicked button's DataContext being the row's
        /// MobileCredentialUserViewModel; any other sender or context type makes a cast throw.
        /// SaveAsync is not awaited, so the handler returns before the save finishes.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Get the DataContext from the sender (the button)
            Button btn = (Button)sender;
            MobileCredentialUserViewModel model = (MobileCredentialUserViewModel)btn.DataContext;

            // Call SaveAsync() on the model object
            model.SaveAsync();
        }

        /// <summary>
        /// Creates a new brush on every call: red when showWarning is true, opaque white otherwise.
        /// </summary>
        private Brush GetWarningColorIfTrue(bool showWarning)
        {
            return showWarning ? new SolidColorBrush(Color.FromArgb(255, 255, 51, 51)) : new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }
    }
}
