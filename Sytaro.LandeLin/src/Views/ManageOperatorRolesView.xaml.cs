using System;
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
    /// Interaction logic for ManageOperatorRolesView.xaml
    /// </summary>
    public partial class ManageOperatorRolesView : UserControl, IViewFor<IManageOperatorRolesViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageOperatorRolesViewModel), typeof(ManageOperatorRolesView), new PropertyMetadata(null));

        public ManageOperatorRolesView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                // The roles are loaded each time the view is shown.
                d(this.WhenAnyValue(x => x.ViewModel.RefreshCommand).SelectMany(x => x.Execute()).Subscribe());
                d(this.OneWayBind(ViewModel, vm => vm.OperatorRoles, v => v.gridOperatorRoles.ItemsSource));

                var selected = this.WhenAnyValue(x => x.gridOperatorRoles.SelectedItem).Select(x => x as OperatorRole);
                d(this.BindCommand(ViewModel, vm => vm.NewOperatorRoleCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.EditOperatorRoleCommand, v => v.btnEdit, selected));
                d(this.BindCommand(ViewModel, vm => vm.RemoveOperatorRoleCommand, v => v.btnRemove, selected));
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
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("OperatorRoleDeleteConfirm", TranslationSource.Instance.CurrentCulture),
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public IManageOperatorRolesViewModel ViewModel
        {
            get => (IManageOperatorRolesViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageOperatorRolesViewModel)value;
        }
    }
}
