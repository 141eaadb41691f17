/*
 * Hosts a dialog that adds a user to a user group, with an enabled flag and a priority. The group,
 * flag and priority are bound two-way, so edits go straight back to the view model. The view
 * model's HasAvailableGroups flag drives the whole layout. When no group is available, every input
 * and its label is hidden and a message is shown in their place. The affirmative and negative
 * buttons run the view model's commands.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;

using MahApps.Metro.Controls.Dialogs;

using ReactiveUI;

using Sytaro.LandeLin.ViewModels;


namespace Sytaro.LandeLin.Views
{
   public partial class SelectUserGroupDialogView : BaseMetroDialog, IViewFor<SelectUserGroupDialogViewModel>
   {
      public SelectUserGroupDialogView()
      {
         this.InitializeComponent();

         this.WhenActivated(d =>
         {
            // The whole selected item is bound, not a value path, so the view model receives the
            // group object itself.
            d(this.Bind(ViewModel, vm => vm.SelectedUserGroup, v => v.cbUserGroups.SelectedItem));
            d(this.Bind(ViewModel, vm => vm.IsEnabled, v => v.cbEnabled.IsChecked));
            d(this.Bind(ViewModel, vm => vm.Priority, v => v.nudPriority.Value));
            d(this.OneWayBind(ViewModel, vm => vm.UserGroups, v => v.cbUserGroups.ItemsSource));
            
            d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text ));
            // Each of these one-way bindings relies on ReactiveUI converting the bool to
            // Visibility, so a false value hides the control.
            d(this.OneWayBind(ViewModel, vm => vm.HasAvailableGroups, v => v.cbUserGroups.Visibility ));
            d(this.OneWayBind(ViewModel, vm => vm.HasAvailableGroups, v => v.lblSelectUserGroup.Visibility ));
            d(this.OneWayBind(ViewModel, vm => vm.HasAvailableGroups, v => v.cbEnabled.Visibility ));
            d(this.OneWayBind(ViewModel, vm => vm.HasAvailableGroups, v => v.lblEnabled.Visibility ));
            d(this.OneWayBind(ViewModel, vm => vm.HasAvailableGroups, v => v.nudPriority.Visibility ));
            d(this.OneWayBind(ViewModel, vm => vm.HasAvailableGroups, v => v.lblPriority.Visibility ));

            // The message needs the opposite visibility to the inputs, so it is set by hand here
            // instead of through a one-way binding. For example, a false value for
            // HasAvailableGroups makes the message Visible while the six inputs and labels are
            // hidden.
            d(this.WhenAnyValue(x => x.ViewModel.HasAvailableGroups)
                .Subscribe(hasGroups =>
                {
                    lblNoGroupsMessage.Visibility = hasGroups ? Visibility.Collapsed : Visibility.Visible;
                }));

            d(this.BindCommand(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
            d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
         });
      }

      public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register(nameof(ViewModel), typeof(SelectUserGroupDialogViewModel), typeof(SelectUserGroupDialogView), new System.Windows.PropertyMetadata(null));

      public SelectUserGroupDialogViewModel ViewModel
      {
         get => (SelectUserGroupDialogViewModel)GetValue(ViewModelProperty);
         set => SetValue(ViewModelProperty, value);
      }

      object IViewFor.ViewModel
      {
         get => ViewModel;
         set => ViewModel = (SelectUserGroupDialogViewModel)value;
      }
   }
}
