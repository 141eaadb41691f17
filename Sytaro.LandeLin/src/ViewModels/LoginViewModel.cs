/*
 * Drives the login screen: it holds the typed user name and password, can restore and store them
 * in Akavache's secure cache, and signs the user in through an ILoginService. The constructor sets
 * up every command and subscription. Activation runs LoadSavedCredentials. Login's result goes to
 * a subscriber that records the principal, may ask for a new password, and navigates to the
 * dashboard. The remember flag and the credentials are kept under fixed cache keys and read back
 * on the next activation. Errors and certificate questions reach the view through two interactions
 * that the view must answer.
 */
using Akavache;
using Sytaro.Client.Entities;
using Sytaro.Communication.Common;
using Sytaro.Core;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Routable under the "Login" segment. Activation goes through the explicitly implemented
    /// Activator, so WhenActivated only fires when the view activates this model.
    /// </summary>
    public class LoginViewModel : ReactiveObject, IRoutableViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Answered by the view. The bool reply is not used here, because Login's error subscriber
        /// only awaits the prompt.
        /// </summary>
        private readonly Interaction<string, bool> _userErrorMessage = new Interaction<string, bool>();
        private string userName;
        private bool isAuthenticated;
        private string password;
        private ICustomDialogManager _dialogManager;
        private ClaimsPrincipal _currentPrincipal;
        /// <summary>
        /// Set by the user's checkbox and by LoadSavedCredentials. Login persists it before every
        /// authentication attempt.
        /// </summary>
        private bool _rememberUserLogin = false;
        private bool _allowRememberUserLogin = false;
        private bool _isUsingDefaultCredentials;
        /// <summary>
        /// Asks the view whether to go on despite an invalid server certificate. A true reply makes
        /// Login store the ignore setting and retry once.
        /// </summary>
        private readonly ReactiveUI.Interaction<string, bool> _untrustedCertificatesPrompt;
        private readonly ReactiveUI.ViewModelActivator _viewModelActivator = new ReactiveUI.ViewModelActivator();
        private bool _showExit;

        /// <summary>
        /// A null dialogManager or loginService is resolved from Splat's Locator, so callers may
        /// pass only the host screen.
        /// </summary>
        public LoginViewModel(IScreen hostScreen, ICustomDialogManager dialogManager, ILoginService loginService = null, bool showExit = false)
        {
            HostScreen = hostScreen;
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            LoginService = loginService ?? Locator.Current.GetService<ILoginService>();
            ShowExit = showExit;

            _untrustedCertificatesPrompt = new ReactiveUI.Interaction<string, bool>();
            _userErrorMessage = new Interaction<string, bool>();

            // The lambda runs on each activation and reads LoadSavedCredentials only then. That is
            // why the command can be assigned further down in the constructor.
            this.WhenActivated(d =>
            {
                #region Login

                // The command's subscription is tied to the activation's disposables, so
                // deactivating cancels a load that has not finished.
                this.LoadSavedCredentials.Execute().Subscribe().DisposeWith(d);
                #endregion
            });

            #region Remember user login

            //subscribe to remember username setting
            this.WhenAnyValue(x => x.RememberUserLogin).Skip(1).Where(x => x == false).Subscribe(_ =>
            {
                // Runs only when the flag turns to false; Skip(1) drops the value WhenAnyValue
                // emits at subscription. Saving empty strings overwrites the stored login, and
                // Wait blocks the calling thread until the cache write ends.
                try
                {
                    LoginMixin.SaveLogin(BlobCache.Secure, string.Empty, string.Empty, "sytaroacsclient").Wait();
                }
                catch (Exception e)
                {
                    this.Log().ErrorException("Unable to save login", e);
                }

                // Clearing the password on untick means a credential that was restored earlier is
                // not kept in the field either.
                Password = "";
            });
            #endregion

            #region Load Login

            this.LoadSavedCredentials = ReactiveCommand.CreateFromTask(async () =>
            {
                try
                {
                    // If no flag is stored, false is created and stored. A read error is ignored
                    // and leaves the current flag as it is.
                    RememberUserLogin = await BlobCache.Secure.GetOrCreateObject("rememberuserlogin", () => false);
                }
                catch (Exception)
                {

                }
                // Credentials are read only when the flag is true, so a stored login is ignored
                // after the user has opted out.
                if (RememberUserLogin)
                {
                    try
                    {
                        var loginInfo = await LoginMixin.GetLoginAsync(BlobCache.Secure, "sytaroacsclient");
                        if (loginInfo != null)
                        {
                            // Empty stored values do not overwrite fields. The cleared login saved
                            // on opt-out therefore leaves whatever the user typed.
                            if (!string.IsNullOrEmpty(loginInfo.UserName))
                                UserName = loginInfo.UserName;
                            if (!string.IsNullOrEmpty(loginInfo.Password))
                                Password = loginInfo.Password;
                        }
                    }
                    catch (Exception e)
                    {
                        this.Log().Debug("Unable to get login info");
                    }
                }
            });

            // Subscribing only observes results; it does not run the command.
            this.LoadSavedCredentials.Subscribe();

            // Login is enabled only while both fields contain non-whitespace text; for example,
            // "bob" with a password of three spaces keeps it disabled.
            var canLogin = this.WhenAny(x => x.UserName, x => x.Password, (u, p) => !string.IsNullOrWhiteSpace(u.Value) && !string.IsNullOrWhiteSpace(p.Value));

            #endregion

            #region Login

            // The result is the authenticated principal, or null when the certificate prompt is
            // declined. Any exception other than InvalidCertificateException, including one from
            // the retry, goes to ThrownExceptions instead of this result.
            Login = ReactiveCommand.CreateFromTask(async _ =>
            {
                ClaimsPrincipal result = null;
                try
                {
                    // The flag is stored before authentication, so it is kept even when the
                    // attempt fails.
                    await BlobCache.Secure.InsertObject<bool>("rememberuserlogin", RememberUserLogin);
                }
                catch (Exception e)
                {
                    this.Log().ErrorException("Unable to remember login", e);
                }

                try
                {
                    result = await LoginService.AuthenticateUserAsync(UserName, Password, "").ConfigureAwait(true);

                    IsAuthenticated = result?.Identity?.IsAuthenticated ?? false;

                    // Set only on this path; the certificate retry path keeps the previous value.
                    // Login's subscriber reads it to decide whether to ask for a new password.
                    IsUsingDefaultCredentials = UserName == "administrator" && Password == "sytaro";

                    if (IsAuthenticated)
                    {
                        // After a success with remember on, the typed pair is stored; after a
                        // failure, the stored pair is overwritten with empty strings so a bad
                        // login is not restored.
                        if (RememberUserLogin)
                            await LoginMixin.SaveLogin(BlobCache.Secure, UserName, Password, "sytaroacsclient").ConfigureAwait(true);
                    }

                    else if (!IsAuthenticated && RememberUserLogin)
                        await LoginMixin.SaveLogin(BlobCache.Secure, string.Empty, string.Empty, "sytaroacsclient").ConfigureAwait(true);

                    // The password is cleared after every completed attempt on this path,
                    // successful or not, so a retry needs it typed again.
                    Password = string.Empty;
                    return result;
                }
                catch (InvalidCertificateException invalidCertificateException)
                {
                    // The prompt text comes from the UntrustedCertificate resource in the current
                    // UI culture.
                    var result2 = await _untrustedCertificatesPrompt.Handle(Resources.ResourceManager.GetString("UntrustedCertificate", TranslationSource.Instance.CurrentCulture));
                    if (result2)
                    {
                        await SetIgnoreCertErrorsConfigurationAsync();
                        this.Log().Warn($"Ignoring certificate error enabled");
                        // A single retry with the same credentials. Its result goes back
                        // unchanged, and the password is not cleared here.
                        result = await LoginService.AuthenticateUserAsync(UserName, Password, "").ConfigureAwait(true);
                        return result;
                    }

                    this.Log().ErrorException("Unable to run authenticate due to invalid certificate", invalidCertificateException);
                    // A declined prompt returns null, which the subscriber treats as not
                    // authenticated.
                    return null;
                }
            }, canLogin);

            // Runs after each Login result. IsAuthenticated is recomputed here because the
            // certificate retry path returns without setting it.
            this.Login.Subscribe(async result =>
            {
                IsAuthenticated = result?.Identity?.IsAuthenticated ?? false;

                if (IsAuthenticated)
                {
                    this.Log().Info("Valid credentials");
                    CurrentPrincipal = result;
                    // Hands the new principal to the shared permission helper before any dashboard
                    // view model is resolved.
                    PrincipalModulePermissionHelper.Instance.ResetCurrentPrincipal(CurrentPrincipal);

                    //if logged in with default credentials then we should request a new password
                    if (IsUsingDefaultCredentials)
                    {
                        IOperatorProvider op = Locator.Current.GetService<IOperatorProvider>();
                        // Operators are refreshed only when the cached list is empty; a list that
                        // already has items is searched as it is.
                        if (op.All.Items.Count() == 0)
                        {
                            await op.RefreshAsync();
                        }

                        // Matches the operator whose OperatorUserId equals the principal's
                        // preferred user id. If none matches, no dialog appears and navigation
                        // still goes ahead.
                        int operatorUserId = result.Identity.PreferredUserId();
                        var foundOperator = op.All.Items.Where(x => x.OperatorUserId == operatorUserId).FirstOrDefault();
                        if (foundOperator != null)
                        {
                            var ovm = new SetOperatorPasswordViewModel(foundOperator, op, null);
                            var oldPasswordDialogVM = new ChangePasswordDialogViewModel(HostScreen, ovm);
                            // Navigation waits for this dialog to close, but its returned value
                            // does not change the flow.
                            bool changePasswordResult = await _dialogManager.ShowDialogAsync(oldPasswordDialogVM);
                        }
                    }

                    // NavigateAndReset clears the back stack, so the login screen cannot be
                    // reached by navigating back.
                    HostScreen.Router.NavigateAndReset.Execute(Locator.Current.GetService<IDashboardViewModel>()).Subscribe();
                }
            });

            #region Error Handling

            // Chooses a localized message by exception kind, shows it through UserErrorMessage,
            // and logs at a level that matches.
            Login.ThrownExceptions.Subscribe(async ex =>
            {
                if (ex.GetType().IsAssignableFrom(typeof(FailedLoginException)))
                {
                    await UserErrorMessage.Handle(Resources.ResourceManager.GetString("LoginError", TranslationSource.Instance.CurrentCulture));
                    this.Log().Info($"Invalid Login Attempt. {ex.Message}");
                }
                else if (ex.GetType().IsAssignableFrom(typeof(HttpRequestException)))
                {
                    await UserErrorMessage.Handle(Resources.ResourceManager.GetString("LoginErrorReachingServer", TranslationSource.Instance.CurrentCulture));
                    this.Log().ErrorException($"There was a problem reaching the authentication server. This could be a problem with your configuration. Please check that the server is running and that the identity bindings are set up correctly.", ex);
                }
                else if (ex is InvalidOperationException)
                {
                    // Validation failures show the exception's own message text and not a resource
                    // string.
                    await UserErrorMessage.Handle($"Authentication error: {ex.Message}");
                    this.Log().ErrorException($"Authentication validation error", ex);
                }
                else
                {
                    await UserErrorMessage.Handle(Resources.ResourceManager.GetString("LoginErrorUnknown", TranslationSource.Instance.CurrentCulture));
                    this.Log().ErrorException($"Unknown authentication server error", ex);
                }
            });
            #endregion


            #endregion

            #region Test Login

            // Tries a fixed test account first and falls back to a second built-in account if it
            // fails. It bypasses canLogin and the remember logic.
            TestLogin = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Debug("TestUser Authentication called");
                bool isAuthenticated = false;
                ClaimsPrincipal principal = null;
                try
                {
                    // Any exception from the first account is swallowed, so the fallback account
                    // is always tried next.
                    principal = await LoginService.AuthenticateUserAsync("TestUser", "TestTest12345", "");
                }
                catch
                {
                    //fall through to real admin user
                }

                isAuthenticated = principal?.Identity?.IsAuthenticated ?? false;

                if (!isAuthenticated)
                {
                    // Exceptions from the fallback are not caught here and go to
                    // TestLogin.ThrownExceptions.
                    principal = await LoginService.AuthenticateUserAsync("Administrator", "sytaro", "");
                }

                return principal;
            });

            // Unlike Login's subscriber, this one does not reset the permission helper before
            // navigating.
            this.TestLogin.Subscribe(async result =>
            {
                IsAuthenticated = result?.Identity?.IsAuthenticated ?? false;

                if (IsAuthenticated)
                {
                    this.Log().Info("Valid credentials");
                    CurrentPrincipal = result;
                    HostScreen.Router.NavigateAndReset.Execute(Locator.Current.GetService<IDashboardViewModel>()).Subscribe();
                }
                else
                    this.Log().Warn("Invalid credentials");
            });

            this.TestLogin.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Authentication Error", ex);
            });

            #endregion

            // Shuts down the whole WPF application, not only this screen.
            this.ExitApplication = ReactiveCommand.Create(() => { Application.Current.Shutdown(); });
            this.ExitApplication.Subscribe();

            // Resolves a dialog view model, subscribes to its two commands, and shows it without
            // awaiting.
            this.TestDialog = ReactiveCommand.Create(() =>
            {
                var vm = Locator.Current.GetService<BuildDoorGroupPrivilegeDialogViewModel>();
                vm.OkCommand.Subscribe();
                vm.CancelCommand.Subscribe();

                var gc = _dialogManager.ShowDialogAsync(vm);
            });
        }

        public IScreen HostScreen { get; private set; }

        /// <summary>
        /// The router's path segment for this view model.
        /// </summary>
        public string UrlPathSegment
        {
            get { return "Login"; }
        }

        public ILoginService LoginService
        {
            get; set;
        }

        public string UserName
        {
            get { return userName; }
            set { this.RaiseAndSetIfChanged(ref userName, value); }
        }

        /// <summary>
        /// Only this class sets it, from the Login and TestLogin results.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return isAuthenticated; }
            private set { this.RaiseAndSetIfChanged(ref isAuthenticated, value); }
        }

        public string Password
        {
            get { return password; }
            set { this.RaiseAndSetIfChanged(ref password, value); }
        }

        public bool ShowExit
        {
            get { return _showExit; }
            set { this.RaiseAndSetIfChanged(ref _showExit, value); }
        }

        public ClaimsPrincipal CurrentPrincipal
        {
            get { return _currentPrincipal; }
            private set { this.RaiseAndSetIfChanged(ref _currentPrincipal, value); }
        }

        /// <summary>
        /// Turning it off clears the stored login and the password through the subscription set up
        /// in the constructor.
        /// </summary>
        public bool RememberUserLogin
        {
            get { return _rememberUserLogin; }
            set { this.RaiseAndSetIfChanged(ref _rememberUserLogin, value); }
        }

        public bool AllowRememberUserLogin
        {
            get { return _allowRememberUserLogin; }
            set { this.RaiseAndSetIfChanged(ref _allowRememberUserLogin, value); }
        }

        /// <summary>
        /// Public setter, but inside this class it is set only by Login's non-exception path.
        /// </summary>
        public bool IsUsingDefaultCredentials
        {
            get { return _isUsingDefaultCredentials; }
            set { this.RaiseAndSetIfChanged(ref _isUsingDefaultCredentials, value); }
        }

        public Interaction<string, bool> UntrustedCertificatesPrompt => _untrustedCertificatesPrompt;

        public ReactiveCommand<Unit, ClaimsPrincipal> Login { get; private set; }

        /// <summary>
        /// ReactiveUI uses this activator to run the WhenActivated block.
        /// </summary>
        ReactiveUI.ViewModelActivator ReactiveUI.IActivatableViewModel.Activator => _viewModelActivator;

        /// <summary>
        /// Loads saved credentials
        /// </summary>
        public ReactiveCommand<Unit, Unit> LoadSavedCredentials { get; }

        public ReactiveCommand<Unit, ClaimsPrincipal> TestLogin { get; private set; }



        public ReactiveCommand<Unit, Unit> ExitApplication { get; set; }

        public ReactiveCommand<Unit, Unit> TestDialog { get; set; }

        public Interaction<string, bool> UserErrorMessage => _userErrorMessage;

        /// <summary>
        /// Turns on IgnoreCertificateErrors in the stored client settings and writes them back
        /// under the same key.
        /// </summary>
        private async Task<Unit> SetIgnoreCertErrorsConfigurationAsync()
        {
            // When no settings are stored, new ones come from the provider's factory.
            var cs = await BlobCache.Secure.GetOrCreateObject<ClientSettings>("SavedClientSettings", ClientConfigurationProvider.GetNewSavedClientSettings);
            cs.IgnoreCertificateErrors = true;

            // The old entry is removed, then the updated object is inserted under the same key.
            await BlobCache.Secure.Invalidate("SavedClientSettings");
            await BlobCache.Secure.InsertObject<ClientSettings>("SavedClientSettings", cs);
            return Unit.Default;
        }
    }
}
