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
    /// Interaction logic for ManageUserGroupsView.xaml
    /// </summary>
    public partial class ManageUserGroupsView : UserControl, IViewFor<IManageUserGroupsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageUserGroupsViewModel), typeof(ManageUserGroupsView), new PropertyMetadata(null));

        public ManageUserGroupsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.UserGroups, v => v.grid.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.AllSelected, v => v.cbSelectAll.IsChecked));

                var selected = this.WhenAnyValue(x => x.grid.SelectedItem).Select(x => x as UserGroup);
                d(this.BindCommand(ViewModel, vm => vm.NewUserGroupCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.RemoveUserGroupCommand, v => v.btnRemove, selected));
                d(this.BindCommand(ViewModel, vm => vm.ImportCommand, v => v.btnImport));
                d(this.BindCommand(ViewModel, vm => vm.ExportCommand, v => v.btnExport));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnReload));
                grid.MouseDoubleClick += (s, e) =>
                {
                    if (grid.SelectedItem is UserGroup item)
                        ViewModel.EditUserGroupCommand.Execute(item).Subscribe();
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
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("UserGroups", TranslationSource.Instance.CurrentCulture),
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public IManageUserGroupsViewModel ViewModel
        {
            get => (IManageUserGroupsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageUserGroupsViewModel)value;
        }
    }
}
