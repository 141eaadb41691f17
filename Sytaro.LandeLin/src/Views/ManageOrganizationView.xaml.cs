/*
 * Shows a searchable list of organizations and connects it to a ManageOrganizationViewModel
 * through ReactiveUI bindings made while the control is active. The ViewModel dependency property
 * holds the view model. On activation that value is copied into DataContext, the header sub-view
 * gets its own view model, the grid shows Organizations, and the search box is two-way bound to
 * SearchText.
 */
using System.Windows;
using System.Windows.Controls;

using Sytaro.LandeLin.ViewModels;

using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageOrganizationView.xaml
    /// </summary>
    public partial class ManageOrganizationView : UserControl, IViewFor<ManageOrganizationViewModel>
    {
        public ManageOrganizationView()
        {
            InitializeComponent();

            // Each binding is passed to d so it is disposed when the view deactivates and created
            // again on reactivation.
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.Organizations, v => v.gridOrganizations.ItemsSource));

                // New and refresh each drive a button and a second element from one command, so
                // both follow the same CanExecute state.
                d(this.BindCommand(ViewModel, vm => vm.NewOrganizationCommand, v => v.btnNewOrganization));
                d(this.BindCommand(ViewModel, vm => vm.NewOrganizationCommand, v => v.keyNew));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));

                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));
            });

            Focus();
        }

        public ManageOrganizationViewModel ViewModel
        {
            get { return (ManageOrganizationViewModel)this.GetValue(ViewModelProperty); }
            set { this.SetValue(ViewModelProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
          "ViewModel", typeof(ManageOrganizationViewModel), typeof(ManageOrganizationView), new PropertyMetadata(null));

        object IViewFor.ViewModel
        {
            get { return this.ViewModel; }
            set { this.ViewModel = (ManageOrganizationViewModel)value; }
        }
    }
}
