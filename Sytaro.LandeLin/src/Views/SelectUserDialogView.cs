/*
 * Hosts a dialog where the user picks one user from a list, starts creating a new one, or confirms
 * or cancels. All bindings are made in the constructor's activation block, so they exist only
 * while the dialog is active. The picked value flows into the view model's current user, and the
 * three buttons run commands that the view model owns.
 */
using System.Reactive;

using MahApps.Metro.Controls.Dialogs;

using ReactiveUI;

using Sytaro.LandeLin.ViewModels;


namespace Sytaro.LandeLin.Views
{
   public partial class SelectUserDialogView : BaseMetroDialog, IViewFor<SelectUserDialogViewModel>
   {
      public SelectUserDialogView()
      {
         this.InitializeComponent();

         // Each binding is passed to d so that it is disposed when the view deactivates.
         this.WhenActivated(d =>
         {
            // A pick writes its value into the UserId of the existing User object rather than
            // replacing User itself.
            d(this.Bind(ViewModel, vm => vm.User.UserId, v => v.cbUsers.SelectedValue));
            d(this.OneWayBind(ViewModel, vm => vm.Users, v => v.cbUsers.ItemsSource));
            
            d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text ));

            d(this.BindCommand(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
            d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            d(this.BindCommand(ViewModel, vm => vm.NewUserCommand, v => v.btnNewUser));
         });
      }

      public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register(nameof(ViewModel), typeof(SelectUserDialogViewModel), typeof(SelectUserDialogView), new System.Windows.PropertyMetadata(null));

      public SelectUserDialogViewModel ViewModel
      {
         get => (SelectUserDialogViewModel)GetValue(ViewModelProperty);
         set => SetValue(ViewModelProperty, value);
      }

      /// <summary>
      /// ReactiveUI assigns the view model through this untyped property, and a non-null object of
      /// any other type fails the cast.
      /// </summary>
      object IViewFor.ViewModel
      {
         get => ViewModel;
         set => ViewModel = (SelectUserDialogViewModel)value;
      }
   }
}
