/*
 * A dialog whose result is a User. OK returns the current User, but only once its UserId is
 * positive. Cancel returns null, and NewUser returns a fresh, empty User. The list of users to
 * pick from is supplied by the caller as key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using ReactiveUI;
using Splat;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    public class SelectUserDialogViewModel : CustomDialogViewModel<User>, IRoutableViewModel
    {
        #region Private Members

        private User _user;
        private IEnumerable<SimpleKeyValuePair> _users;
        #endregion
        #region Public Members
        public string Title { get { return "Select User for New Credential"; } }
        public User User { get { return _user; } set { this.RaiseAndSetIfChanged(ref _user, value); } }
        public IEnumerable<SimpleKeyValuePair> Users { get { return _users; } set { this.RaiseAndSetIfChanged(ref _users, value); } }
        /// <summary>
        /// User clicks OK
        /// </summary>
        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; private set; }
        /// <summary>
        /// User clicks Cancel
        /// </summary>
        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }
        /// <summary>
        /// User selects to add a new user to the system
        /// </summary>
        public ReactiveCommand<Unit, Unit> NewUserCommand { get; private set; }

        #endregion
        public SelectUserDialogViewModel(IScreen screen, IEnumerable<SimpleKeyValuePair> users = null)
        {
            HostScreen = screen;
            Users = users;
            // Starting with an empty User gives the x.User.UserId path below a non-null object,
            // and OK stays disabled until a positive UserId is set.
            User = new User();

            // Re-evaluated whenever User or its UserId changes; an id of 0 or below disables OK.
            var canAffirm = this.WhenAnyValue(x => x.User.UserId, x => x > 0);
            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                Close(User);
            },
                    canAffirm);
            AffirmativeCommand.Subscribe();
            //Provide a way to close the Dialog with a negative selection
            CancelCommand = ReactiveCommand.Create(() => Close(null));
            CancelCommand.Subscribe();
            NewUserCommand = ReactiveCommand.Create(() =>
            {
                // Returns a fresh User instead of null, so the caller can tell a request for a new
                // user apart from a cancel.
                Close(new User());
            });
            NewUserCommand.Subscribe();
        }
        public string UrlPathSegment => "selectuserdialog";
        public IScreen HostScreen { get; private set; }
    }
}
