using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditUserGeneralView.xaml: the view model is the data context of the markup's bindings.
    /// </summary>
    public partial class EditUserGeneralView : ReactiveUserControl<IEditUserGeneralViewModel>
    {
        public EditUserGeneralView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(ViewModel.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(MessageBox.Show(interaction.Input) == MessageBoxResult.OK)));
            });
        }
    }
}
