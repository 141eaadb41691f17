/*
 * Connects a WPF user control to a sharing-settings view model through ReactiveUI bindings, which
 * are created each time the control is activated and released through the disposal callback when
 * it deactivates. Many controls take their enabled state from the same admin-permission flag, and
 * a loading flag toggles between a progress ring and the settings panel. A mouse-wheel handler
 * moves the wheel between the inner catalog scroller and the outer page scroller.
 */
using MahApps.Metro.Controls;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class ShareableDataSettingsView : UserControl, IViewFor<IShareableDataSettingsViewModel>
    {
        /// <summary>
        /// Registered as a dependency property so GetValue and SetValue in the ViewModel accessor
        /// store the view model in WPF's property system.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IShareableDataSettingsViewModel), typeof(ShareableDataSettingsView));

        public ShareableDataSettingsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Keeps DataContext pointing at the current view model, so bindings written in
                // XAML resolve against the same object as the code bindings below.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // Two-way binding through the nested Settings object, so a checkbox change writes
                // back into the settings instance the view model exposes.
                d(this.Bind(ViewModel, vm => vm.Settings.SharingEnabled, v => v.cbSharingEnabled.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasAdminPermissions, v => v.cbSharingEnabled.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.ExpirationOptions, v => v.cboExpiration.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedExpirationOption, v => v.cboExpiration.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.HasAdminPermissions, v => v.cboExpiration.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.Settings.ServerLogsEnabled, v => v.cbServerLogs.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasAdminPermissions, v => v.cbServerLogs.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.Settings.ControllerLogsEnabled, v => v.cbControllerLogs.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasAdminPermissions, v => v.cbControllerLogs.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.HasAdminPermissions, v => v.tvShareCatalog.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.OnlineOnlyFilter, v => v.cbCatalogOnlineOnly.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CatalogSearchText, v => v.txtCatalogSearch.Text));
                d(this.OneWayBind(ViewModel, vm => vm.ShareableCatalog, v => v.tvShareCatalog.ItemsSource));
                d(this.BindCommand(ViewModel, vm => vm.ShareNowCommand, v => v.btnShareNow));
                d(this.OneWayBind(ViewModel, vm => vm.CanShareNow, v => v.btnShareNow.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.ShareNowStatusMessage, v => v.lblShareNowStatus.Text));
                d(this.OneWayBind(ViewModel, vm => vm.ShareNowStatusForeground, v => v.lblShareNowStatus.Foreground));
                d(this.OneWayBind(ViewModel, vm => vm.ShareNowDetails, v => v.lblShareNowDetails.Text));
                // The same flag drives both controls, with the Inverse hint on the panel, so while
                // loading the ring shows and the settings panel is hidden, and the reverse
                // otherwise.
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.ctrlLoadingRing.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.pnlSettings.Visibility, BooleanToVisibilityHint.Inverse));
            });
        }

        private void ShareCatalog_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            var scroll = this.scrollShareCatalog;
            // A negative Delta means the wheel turned downward, so the inner scroller can take it
            // only if it is not yet at its bottom; an upward turn needs an offset above zero.
            var canInnerScroll = e.Delta < 0
                ? scroll.VerticalOffset < scroll.ScrollableHeight
                : scroll.VerticalOffset > 0;

            if (canInnerScroll)
            {
                // Subtracting Delta moves down for negative values, e.g. offset 50 with Delta -120
                // becomes 170.
                scroll.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
            }
            else
            {
                // Once the catalog is at its limit, the same movement goes to the outer page
                // scroller.
                this.scrollMain.ScrollToVerticalOffset(this.scrollMain.VerticalOffset - e.Delta);
            }
            // Marking the preview event handled stops the default wheel handling from also
            // scrolling, so only one scroller moves per notch.
            e.Handled = true;
        }

        #region IViewFor<IShareableDataSettingsViewModel>
        public IShareableDataSettingsViewModel ViewModel
        {
            get => (IShareableDataSettingsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The cast throws if an object of another type is assigned through the non-generic
            // interface.
            set => ViewModel = (IShareableDataSettingsViewModel)value;
        }
        #endregion
    }
}
