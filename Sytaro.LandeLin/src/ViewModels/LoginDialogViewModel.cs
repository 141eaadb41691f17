/*
 * Hosts a LoginViewModel inside a dialog and closes it with true once a login result carries an
 * authenticated identity. The inner model's ShowExit flag is turned on. Results without an
 * authenticated identity leave the dialog open for another try.
 */
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Support;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using System;
using System.Reactive.Linq;
using System.Security.Claims;
using System.Windows;


namespace Sytaro.LandeLin.ViewModels
{
    public class LoginDialogViewModel : CustomDialogViewModel<bool>, IRoutableViewModel
    {
        #region Private Members
        private LoginViewModel _loginViewModel;

        public LoginViewModel LoginViewModel
        {
            get { return _loginViewModel; }
            private set { this.RaiseAndSetIfChanged(ref _loginViewModel, value); }
        }
        #endregion
        public LoginDialogViewModel(
            IScreen screen = null,
            LoginViewModel loginViewModel = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            // No locator fallback exists for the login model, and the next line dereferences it,
            // so callers must pass one.
            LoginViewModel = loginViewModel;
            LoginViewModel.ShowExit = true;
            // Take(1) ends the subscription after the first authenticated login, so Close is
            // called only once.
            LoginViewModel.Login.Where(x => x.Identity.IsAuthenticated).Take(1).Subscribe(result =>
            {
                Close(true);
            });
        }
        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "LoginDialogViewModel";
    }
}
