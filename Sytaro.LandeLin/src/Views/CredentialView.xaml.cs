/*
 * A WPF user control that shows the user and credential tied to a presented card and wires buttons
 * to the view model's commands for editing, wiping, writing to the card, assigning a credential
 * and creating a user. Panels are shown or hidden from the view model's card-state flags. The
 * portrait button opens the user's portrait in a dialog on the main MahApps window, and the dialog
 * closes on the modal's close event or on any mouse press on that window.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sytaro.LandeLin.Views
{
    public partial class CredentialView : UserControl, IViewFor<ICredentialViewModel>
    {
        /// <summary>
        /// Registering ViewModel as a dependency property lets it be set from XAML or through a
        /// binding; the wrapper property below reads and writes this slot.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(ICredentialViewModel), typeof(CredentialView));

        public CredentialView()
        {
            InitializeComponent();

            // Bindings exist only while the view is active: each disposable passed to d is
            // disposed on deactivation, so the control stops listening to a view model it no
            // longer shows.
            this.WhenActivated(d => {
                // DataContext follows ViewModel so that any XAML bindings resolve against the same
                // object as these code bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.UserFullName, v => v.userFullName.Content));
                d(this.OneWayBind(ViewModel, vm => vm.User.UserName, v => v.userUsername.Content));
                d(this.OneWayBind(ViewModel, vm => vm.User.Email, v => v.userEmail.Content));
                d(this.OneWayBind(ViewModel, vm => vm.User.Blocked, v => v.userBlocked.Content));
                d(this.OneWayBind(ViewModel, vm => vm.User.Blacklist, v => v.userBlacklist.Content));
                d(this.OneWayBind(ViewModel, vm => vm.User.Notes, v => v.userNotes.Content));
                d(this.OneWayBind(ViewModel, vm => vm.Credential.ActivationDate, v => v.activation.Content));
                d(this.OneWayBind(ViewModel, vm => vm.Credential.ExpirationDate, v => v.expiration.Content));
                d(this.OneWayBind(ViewModel, vm => vm.StampedIdDisplayString, v => v.stampedId.Content));

                d(this.BindCommand(ViewModel, vm => vm.NavigateToCredential, v => v.editCredential));
                d(this.BindCommand(ViewModel, vm => vm.WipeAndDeactivateCredential, v => v.wipeAndDeactivate));
                d(this.BindCommand(ViewModel, vm => vm.WriteToCardCommand, v => v.writeCardUpdates));

                d(this.BindCommand(ViewModel, vm => vm.AssignCredentialToUser, v => v.btnAssignNewCredential));
                d(this.BindCommand(ViewModel, vm => vm.CreateNewUser, v => v.btnCreateNewUser));

                // A true flag shows the panel; the Inverse hint on the next line makes the no-card
                // panel visible exactly when this one is hidden.
                d(this.OneWayBind(ViewModel, vm => vm.CardPresented, v => v.credentialPrestentedView.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.CardPresented, v => v.noCredentialPresentedView.Visibility, BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel, vm => vm.PresentedCardIsEmpty, v => v.newCredentialView.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.PresentedCardHasCredential, v => v.credentialAssignedView.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.PresentedCardIsEmpty, v => v.newCredentialView.Visibility));

                d(this.OneWayBind(ViewModel, vm => vm.UserKeyValueList, v => v.selectedUser.ItemsSource));
                // Two-way binding: picking an entry updates SelectedAssignUserId, and setting it
                // in the view model changes the selection among the items bound above.
                d(this.Bind(ViewModel, vm => vm.SelectedAssignUserId, v => v.selectedUser.SelectedValue));
            });

            // Subscribed once in the constructor rather than inside WhenActivated, so it stays
            // attached for the control's lifetime.
            selectedUser.GotFocus += SelectedUser_GotFocus;
        }

        private void SelectedUser_GotFocus(object sender, RoutedEventArgs e)
        {
            // ViewModel must already be set when the list gains focus.
            ViewModel.KeepExpanded = true;
        }

        public ICredentialViewModel ViewModel
        {
            get { return (ICredentialViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            // The cast throws if a non-null value of another type is assigned through the
            // non-generic interface.
            set { ViewModel = (ICredentialViewModel)value; }
        }

        private Common.ImageModal modal;
        private CustomDialog portraitImageDialog = null;

        /// <summary>
        /// Each click builds a new modal and dialog and keeps them in fields so Modal_CloseEvent
        /// can hide and release them.
        /// </summary>
        private void PortraitButtonClick(object sender, RoutedEventArgs e)
        {
            var window = Application.Current.MainWindow as MetroWindow;

            modal = new Common.ImageModal();
            modal.ImageSource = ViewModel.UserPortrait;

            portraitImageDialog = new CustomDialog() { Content = modal };

            modal.CloseEvent += Modal_CloseEvent;

            window.MouseDown += MetroWindow_MouseDown;

            // Not awaited, so the handler returns while the dialog is still opening.
            window.ShowMetroDialogAsync(portraitImageDialog);
        }

        private void MetroWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Modal_CloseEvent();
        }

        /// <summary>
        /// Unsubscribing both handlers keeps repeated opens from stacking window mouse handlers,
        /// and clearing the fields drops the references to the closed dialog.
        /// </summary>
        private void Modal_CloseEvent()
        {
            var window = Application.Current.MainWindow as MetroWindow;

            if (portraitImageDialog != null)
            {
                window.HideMetroDialogAsync(portraitImageDialog);
            }

            window.MouseDown -= MetroWindow_MouseDown;

            modal.CloseEvent -= Modal_CloseEvent;
            modal = null;
            portraitImageDialog = null;
        }
    }
}
