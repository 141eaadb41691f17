/*
 * Code-behind for a MahApps Metro dialog that picks a user group for a privilege. On activation it
 * binds the title, the user group list and the selected group's ItemId to a
 * BuildUserGroupPrivilegeDialogViewModel, and wires the OK and Cancel buttons to its commands. All
 * of these bindings are disposed on deactivation, and the view model is stored in a dependency
 * property.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Reactive.Disposables;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for BuildUserGroupPrivilegeDialogView.xaml
    /// </summary>
    public partial class BuildUserGroupPrivilegeDialogView : BaseMetroDialog, IViewFor<BuildUserGroupPrivilegeDialogViewModel>
    {
        public BuildUserGroupPrivilegeDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {               
                d(this.Bind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.OneWayBind(ViewModel, vm => vm.UserGroups, v => v.selectUserGroup.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.CurrentUserGroupPrivilege.ItemId, v => v.selectUserGroup.SelectedValue));
                // BindCommand attaches the command to the button control itself, instead of
                // setting Command through OneWayBind as the door dialog does.
                d(this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton));
            });
        }
        #region ViewModel
        /// <summary>
        /// The view model dependency property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty =
    System.Windows.DependencyProperty.Register(nameof(ViewModel), typeof(BuildUserGroupPrivilegeDialogViewModel), typeof(BuildUserGroupPrivilegeDialogView), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public BuildUserGroupPrivilegeDialogViewModel ViewModel
        {
            get => (BuildUserGroupPrivilegeDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Explicit IViewFor member used by ReactiveUI. The cast throws InvalidCastException for
        /// any other view model type, while null passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (BuildUserGroupPrivilegeDialogViewModel)value;
        }
        #endregion
    }
}
