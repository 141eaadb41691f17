/*
 * Code-behind for a MahApps Metro dialog that, while active, binds its title text, user list and
 * selected user to a ReactiveUI view model and sends its affirmative and negative buttons to the
 * model's OK and Cancel commands. The view model lives in a dependency property, and the IViewFor
 * members expose it to ReactiveUI.
 */
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    ///     Interaction logic for BuildUserPrivilegeDialogView.xaml
    /// </summary>
    public partial class BuildUserPrivilegeDialogView : BaseMetroDialog, IViewFor<BuildUserPrivilegeDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(BuildUserPrivilegeDialogViewModel),
                typeof(BuildUserPrivilegeDialogView),
                new PropertyMetadata(null));

        public BuildUserPrivilegeDialogView()
        {
            InitializeComponent();

            // Each binding is handed to d, so ReactiveUI disposes it when the dialog deactivates
            // and builds it again on the next activation.
            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));

                d(this.OneWayBind(ViewModel, vm => vm.Users, v => v.selectUser.ItemsSource));
                // Two-way: picking a user writes the selected value into
                // CurrentUserPrivilege.ItemId, and a change to ItemId moves the selection.
                d(this.Bind(ViewModel, vm => vm.CurrentUserPrivilege.ItemId, v => v.selectUser.SelectedValue));

                d(this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton));
            });
        }

        public BuildUserPrivilegeDialogViewModel ViewModel
        {
            get => (BuildUserPrivilegeDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (BuildUserPrivilegeDialogViewModel)value;
        }
    }
}
