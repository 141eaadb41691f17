/*
 * Code-behind for a WPF view that edits client connection settings, typed to its view model
 * through ReactiveUI's IViewFor. The view model lives in a dependency property, and the untyped
 * interface property forwards to it. Once the view is activated, it sets DataContext to the view
 * model, wires the load and save buttons to commands, and binds six text boxes two-way.
 * ShowRootCert controls whether the root certificate field shows. Each binding is passed to the
 * activation callback, so it is disposed when the view deactivates.
 */
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ClientConfigurationView.xaml
    /// </summary>
    public partial class ClientConfigurationView : IViewFor<IClientConfigurationViewModel>
    {
        /// <summary>
        /// A dependency property lets WPF change tracking, and WhenAnyValue below, see when the
        /// view model is assigned. It defaults to null until one is set.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IClientConfigurationViewModel), typeof(ClientConfigurationView), new PropertyMetadata(null));

        public IClientConfigurationViewModel ViewModel
        {
            get => (IClientConfigurationViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value that is not an IClientConfigurationViewModel makes this cast throw
            // InvalidCastException.
            set => ViewModel = (IClientConfigurationViewModel)value;
        }

        public ClientConfigurationView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // DataContext follows the view model, so XAML bindings and these code bindings
                // read the same object.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.BindCommand(ViewModel, vm => vm.LoadClientConfigurationFile, v => v.btnLoadConfiguration));
                d(this.BindCommand(ViewModel, vm => vm.SaveConfiguration, v => v.btnSaveConfiguration));
                // Bind is two-way, so typing updates the view model and view model changes refresh
                // the text box.
                d(this.Bind(ViewModel, vm => vm.Host, v => v.txtHost.Text));
                d(this.Bind(ViewModel, vm => vm.IdentityAuthorityUrl, v => v.txtIdentityAuthorityUrl.Text));
                d(this.Bind(ViewModel, vm => vm.IdentityClientSecret, v => v.txtIdentityClientSecret.Text));
                d(this.Bind(ViewModel, vm => vm.ServiceSecurePort, v => v.txtServiceSecurePort.Text));
                d(this.Bind(ViewModel, vm => vm.ServiceUnsecuredPort, v => v.txtServiceUnsecuredPort.Text));
                d(this.Bind(ViewModel, vm => vm.Base64EncodedRootCertificate, v => v.txtRootCertificate.Text));
                // Both the label and the text box follow ShowRootCert, so the certificate field
                // shows or hides as one unit.
                d(this.OneWayBind(ViewModel, vm => vm.ShowRootCert, v => v.lblRootCertificate.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowRootCert, v => v.txtRootCertificate.Visibility));
            });
        }
    }
}
