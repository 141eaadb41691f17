using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageOperatorsView.xaml
    /// </summary>
    public partial class ManageOperatorsView : UserControl, IViewFor<IManageOperatorsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageOperatorsViewModel), typeof(ManageOperatorsView), new PropertyMetadata(null));

        public ManageOperatorsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.Operators, v => v.gridOperators.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));

                var selected = this.WhenAnyValue(x => x.gridOperators.SelectedItem).Select(x => x as Operator);
                d(this.BindCommand(ViewModel, vm => vm.NewOperatorCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.EditOperatorCommand, v => v.btnEdit, selected));
                d(this.BindCommand(ViewModel, vm => vm.RemoveOperatorCommand, v => v.btnRemove, selected));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnReload));

                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("OperatorDeleteConfirm", TranslationSource.Instance.CurrentCulture),
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public IManageOperatorsViewModel ViewModel
        {
            get => (IManageOperatorsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageOperatorsViewModel)value;
        }
    }
}
