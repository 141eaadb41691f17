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
    /// Interaction logic for ManageDoorGroupsView.xaml
    /// </summary>
    public partial class ManageDoorGroupsView : UserControl, IViewFor<IManageDoorGroupsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageDoorGroupsViewModel), typeof(ManageDoorGroupsView), new PropertyMetadata(null));

        public ManageDoorGroupsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.DoorGroups, v => v.gridDoorGroups.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.AllSelected, v => v.cbSelectAll.IsChecked));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));

                var selected = this.WhenAnyValue(x => x.gridDoorGroups.SelectedItem).Select(x => x as DoorGroup);
                d(this.BindCommand(ViewModel, vm => vm.NewDoorGroupCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.RemoveDoorGroupCommand, v => v.btnRemove, selected));
                d(this.BindCommand(ViewModel, vm => vm.ViewMatrixCommand, v => v.btnMatrix));
                d(this.BindCommand(ViewModel, vm => vm.ImportCommand, v => v.btnImport));
                d(this.BindCommand(ViewModel, vm => vm.ExportCommand, v => v.btnExport));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnReload));
                gridDoorGroups.MouseDoubleClick += (s, e) =>
                {
                    if (gridDoorGroups.SelectedItem is DoorGroup doorGroup)
                        ViewModel.EditDoorGroupCommand.Execute(doorGroup).Subscribe();
                };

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
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorGroups", TranslationSource.Instance.CurrentCulture),
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public IManageDoorGroupsViewModel ViewModel
        {
            get => (IManageDoorGroupsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageDoorGroupsViewModel)value;
        }
    }
}
