using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ImportUsersView.xaml: the view model is the data context of the markup's bindings.
    /// </summary>
    public partial class ImportUsersView : ReactiveUserControl<IImportUsersViewModel>
    {
        public ImportUsersView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(ViewModel.ImportConfirmation.RegisterHandler(interaction => interaction.SetOutput(MessageBox.Show(interaction.Input, ViewModel.Title, MessageBoxButton.OK) == MessageBoxResult.OK)));
            });
        }
    }
}
