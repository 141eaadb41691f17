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
    /// Interaction logic for ManageAccessProfilesView.xaml: the profiles, and the privileges of the
    /// selected one.
    /// </summary>
    public partial class ManageAccessProfilesView : UserControl, IViewFor<IManageAccessProfilesViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageAccessProfilesViewModel), typeof(ManageAccessProfilesView), new PropertyMetadata(null));

        public ManageAccessProfilesView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                var selectedProfile = this.WhenAnyValue(x => x.gridAccessProfiles.SelectedItem).Select(x => x as AccessProfile);
                var selectedPrivilege = this.WhenAnyValue(x => x.gridPrivileges.SelectedItem).Select(x => x as PrivilegeItem);

                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.AccessProfiles, v => v.gridAccessProfiles.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));
                d(this.Bind(ViewModel, vm => vm.NewAccessProfileName, v => v.txtNewAccessProfileName.Text));
                d(this.OneWayBind(ViewModel, vm => vm.IsNewAccessProfileFormVisible, v => v.pnlNewForm.Visibility));
                d(selectedProfile.Subscribe(x => gridPrivileges.ItemsSource = x?.CombinedPrivileges));

                d(this.BindCommand(ViewModel, vm => vm.ShowCreateAccessProfile, v => v.btnShowCreate));
                d(this.BindCommand(ViewModel, vm => vm.AddAccessProfileCommand, v => v.btnAdd));
                d(this.BindCommand(ViewModel, vm => vm.EditAccessProfile, v => v.btnEdit, selectedProfile));
                d(this.BindCommand(ViewModel, vm => vm.RemoveAccessProfile, v => v.btnRemove, selectedProfile));
                d(this.BindCommand(ViewModel, vm => vm.ShowAddDoorCommand, v => v.btnAddDoor, selectedProfile));
                d(this.BindCommand(ViewModel, vm => vm.ShowAddDoorGroupCommand, v => v.btnAddDoorGroup, selectedProfile));
                d(this.BindCommand(ViewModel, vm => vm.EditPrivilegeCommand, v => v.btnEditPrivilege, selectedPrivilege));
                d(this.BindCommand(ViewModel, vm => vm.RemovePrivilegeCommand, v => v.btnRemovePrivilege, selectedPrivilege));
                d(this.BindCommand(ViewModel, vm => vm.NavigateToPrivilegeItemCommand, v => v.btnOpenPrivilegeItem, selectedPrivilege));

                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow, ViewModel.Title, interaction.Input,
                        MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public IManageAccessProfilesViewModel ViewModel
        {
            get => (IManageAccessProfilesViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageAccessProfilesViewModel)value;
        }
    }
}
