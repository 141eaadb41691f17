using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditCredentialView.xaml: the view model is the data context of the markup's bindings.
    /// </summary>
    public partial class EditCredentialView : ReactiveUserControl<EditCredentialViewModel>
    {
        public EditCredentialView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
            });
        }
    }
}
