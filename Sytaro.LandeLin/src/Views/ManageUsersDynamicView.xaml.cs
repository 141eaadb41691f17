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
    /// Interaction logic for ManageUsersDynamicView.xaml
    /// </summary>
    public partial class ManageUsersDynamicView : UserControl, IViewFor<IManageUsersDynamicViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageUsersDynamicViewModel), typeof(ManageUsersDynamicView), new PropertyMetadata(null));

        public ManageUsersDynamicView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.Users, v => v.grid.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.AllSelected, v => v.cbSelectAll.IsChecked));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));

                var selected = this.WhenAnyValue(x => x.grid.SelectedItem).Select(x => x as Sytaro.Client.Entities.User);
                d(this.BindCommand(ViewModel, vm => vm.NewUserCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.RemoveUserCommand, v => v.btnRemove, selected));
                d(this.BindCommand(ViewModel, vm => vm.ImportCommand, v => v.btnImport));
                d(this.BindCommand(ViewModel, vm => vm.ExportCommand, v => v.btnExport));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnReload));
                grid.MouseDoubleClick += (s, e) =>
                {
                    if (grid.SelectedItem is Sytaro.Client.Entities.User item)
                        ViewModel.EditUserCommand.Execute(item).Subscribe();
                };

                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(Application.Current.MainWindow as MetroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("Users", TranslationSource.Instance.CurrentCulture),
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
                d(ViewModel.DenyRemove.RegisterHandler(async interaction =>
                {
                    await DialogManager.ShowMessageAsync(Application.Current.MainWindow as MetroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("Users", TranslationSource.Instance.CurrentCulture), interaction.Input);
                    interaction.SetOutput(true);
                }));
            });
        }

        public IManageUsersDynamicViewModel ViewModel
        {
            get => (IManageUsersDynamicViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageUsersDynamicViewModel)value;
        }
    }
}
