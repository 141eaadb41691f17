using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageUserCredentialsView.xaml: the view model is the data context of the markup's bindings.
    /// </summary>
    public partial class ManageUserCredentialsView : ReactiveUserControl<IManageUserCredentialsViewModel>
    {
        public ManageUserCredentialsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(ViewModel.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(MessageBox.Show(interaction.Input, string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)));
                d(ViewModel.ConfirmBlacklist.RegisterHandler(interaction => interaction.SetOutput(MessageBox.Show(interaction.Input, string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)));
            });
        }
    }
}
