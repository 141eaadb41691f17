/*
 * Manages the user groups assigned to one user: a grid of assigned groups, a combo box of groups
 * that can be added, buttons to assign an existing group or create one from typed text, and an
 * export of the grid. The reload commands run once when the first view model arrives and again
 * whenever User changes.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Support;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditUserUserGroupsView.xaml
    /// </summary>
    public partial class EditUserUserGroupsView : ReactiveUserControl<IEditUserUserGroupsViewModel>
    {
        public EditUserUserGroupsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                // Take(1) limits this to the first non-null view model. SelectMany subscribes to
                // both Execute observables, which starts them, and Merge lets the two reloads run
                // side by side.
                d(
                    this.WhenAnyValue(x => x.ViewModel)
                        .Where(vm => vm != null)
                        .Take(1)
                        .SelectMany(_ => ViewModel.ReloadAssignedUserGroups.Execute().Merge(ViewModel.ReloadUserGroupKeyValueList.Execute()))
                        .Subscribe()
                );
                d(this.WhenAnyValue(x => x.ViewModel.User).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.ReloadAssignedUserGroups));
                d(this.WhenAnyValue(x => x.ViewModel.User).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.ReloadUserGroupKeyValueList));

                d(this.OneWayBind(ViewModel, vm => vm.AssignedUserGroups, v => v.gridUserGroups.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableUserGroups, v => v.selectedUserGroup.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedAvailableUserGroup, v => v.selectedUserGroup.SelectedValue));
                // Binding both SelectedValue and Text keeps the chosen group and any typed name,
                // which the two buttons below use as command parameters.
                d(this.Bind(ViewModel, vm => vm.SelectedAvailableUserGroupText, v => v.selectedUserGroup.Text));

                d(this.BindCommand(ViewModel, vm => vm.AssignUserGroupCommand, v => v.btnAssignUserGroup, vm => vm.SelectedAvailableUserGroup));
                d(this.BindCommand(ViewModel, vm => vm.CreateNewUserGroupCommand, v => v.btnCreateNewUserGroup, vm => vm.SelectedAvailableUserGroupText));
            });
            // Attached outside WhenActivated, so the handler stays for the control's whole
            // lifetime, not only while it is active.
            btnExport.Click += btnExport_Click;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            int[] exportCols = { 0, 1 };
            // Columns 0 and 1 of the grid are exported, and every space is removed from the title,
            // so a title of "User Groups" is passed as "UserGroups".
            GridExport.ExportToCSV(this.ViewModel.Title.Replace(" ", ""), gridUserGroups, exportCols);
        }
    }
}
