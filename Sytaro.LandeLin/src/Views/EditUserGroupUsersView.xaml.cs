/*
 * Connects a user group's member-assignment screen to its view model through ReactiveUI bindings
 * that are made on activation and disposed on deactivation. Setting or replacing UserGroup reloads
 * both the assigned users and the selectable user list. The reload button repeats that pair of
 * reloads, and the add button follows the combo box selection.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditUserGroupUsersView.xaml
    /// </summary>
    public partial class EditUserGroupUsersView : UserControl, IViewFor<IEditUserGroupUsersViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, so the view model can be set from XAML bindings as well as
        /// through IViewFor.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IEditUserGroupUsersViewModel), typeof(EditUserGroupUsersView), new PropertyMetadata(null));

        public IEditUserGroupUsersViewModel ViewModel
        {
            get => (IEditUserGroupUsersViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IEditUserGroupUsersViewModel)value;
        }

        public EditUserGroupUsersView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                // WhenAnyValue emits the current UserGroup on activation and again on each change.
                // InvokeCommand skips the call while the command cannot execute.
                d(this.WhenAnyValue(x => x.ViewModel.UserGroup).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.ReloadAssignedUsers));
                d(this.WhenAnyValue(x => x.ViewModel.UserGroup).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.ReloadUserKeyValueList));

                d(this.BindCommand(ViewModel, vm => vm.ReloadUserKeyValueList, v => v.btnExecuteReload));
                // BindCommand above runs ReloadUserKeyValueList on click, and this extra Click
                // subscription makes the same click also run ReloadAssignedUsers.
                d(Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => btnExecuteReload.Click += h, h => btnExecuteReload.Click -= h).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.ReloadAssignedUsers));

                d(this.OneWayBind(ViewModel, vm => vm.UserKeyValueList, v => v.selectedUser.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedUserInput, v => v.selectedUser.SelectedValue));

                // A null selection, such as an empty list, disables the add button.
                d(this.WhenAnyValue(x => x.selectedUser.SelectedItem).Select(selectedItem => selectedItem != null).BindTo(this, x => x.btnAddUserToUserGroup.IsEnabled));
            });
        }
    }
}
