/*
 * Binds a recipient-editing dialog to its view model: the user, the user group and the delivery
 * method are bound both ways, and the lists, title and email hint are bound one way. A single flag
 * chooses whether the user picker or the user-group picker is shown. The affirmative and negative
 * buttons run the view model's commands.
 */
using System.Reactive;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views {

    public partial class RecipientDialogView : BaseMetroDialog, IViewFor<RecipientDialogViewModel> {

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(RecipientDialogViewModel), typeof(RecipientDialogView), new PropertyMetadata(null));

        public RecipientDialogView() {
            InitializeComponent();
            // Each binding is passed to d, so it is disposed when the dialog deactivates and is
            // created again when the dialog reactivates.
            this.WhenActivated(d => {
                // SelectedValue holds the part of each item chosen by the combo's
                // SelectedValuePath, so the recipient receives that value and not the whole user
                // object.
                d(this.Bind(ViewModel, vm => vm.Recipient.UserId, v => v.comboUser.SelectedValue));
                d(this.Bind(ViewModel, vm => vm.Recipient.UserGroupId, v => v.comboUserGroup.SelectedValue));
                // Delivery type uses SelectedItem, so the chosen list entry itself is stored on
                // the recipient.
                d(this.Bind(ViewModel, vm => vm.Recipient.DeliveryType, v => v.comboDeliveryMethod.SelectedItem));
                // The boolean is shown as Visible when true and Collapsed when false.
                d(this.OneWayBind(ViewModel, vm => vm.UserHasEmail, v => v.lblEmailRequired.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Users, v => v.comboUser.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.UserGroups, v => v.comboUserGroup.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                // Inverse hides the user label and combo while a group is selected; the
                // group pair shows instead, so one picker is visible at a time.
                d(this.OneWayBind(ViewModel, vm => vm.IsUserGroupSelected, v => v.lblSelectUser.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.IsUserGroupSelected, v => v.comboUser.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.IsUserGroupSelected, v => v.lblSelectUserGroup.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsUserGroupSelected, v => v.comboUserGroup.Visibility));
                // The generic arguments name the command as ReactiveCommand<Unit, Unit> and the
                // control as Button. The button then runs the command, and its enabled state
                // follows whether the command can execute.
                d(this.BindCommand<RecipientDialogView, RecipientDialogViewModel, ReactiveCommand<Unit, Unit>, System.Windows.Controls.Button>(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
                d(this.BindCommand<RecipientDialogView, RecipientDialogViewModel, ReactiveCommand<Unit, Unit>, System.Windows.Controls.Button>(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            });
        }

        public RecipientDialogViewModel ViewModel {
            get { return (RecipientDialogViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (RecipientDialogViewModel)value; }
        }
    }
}
