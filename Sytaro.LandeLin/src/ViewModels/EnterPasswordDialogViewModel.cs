/*
 * Runs a credential dialog that checks a username and password through ILoginService and closes
 * the dialog with true or false, depending on whether the returned principal is authenticated.
 * When a username is supplied it is fixed, and only the password is asked for. A completed command
 * closes the dialog. A thrown exception is logged and leaves the dialog open. The password is
 * cleared after each attempt either way.
 */
using System;
using Sytaro.LandeLin.Extensions.Dialogs;
using ReactiveUI;
using System.Reactive;
using Splat;
using Sytaro.Core.Enums;
using Sytaro.Client.Entities;
using MahApps.Metro.Controls;
using Sytaro.LandeLin.Identity;
using System.Security.Claims;
using Sytaro.Core.Exceptions;

namespace Sytaro.LandeLin.ViewModels
{
    public class EnterPasswordDialogViewModel : CustomDialogViewModel<bool>
    {
        #region Public Properties

        private string _username;
        private string _password;
        private bool _isAuthenticated;
        private readonly bool _isUsernameReadOnly;
        /// <summary>
        /// Set once in the constructor, either to the injected service or to the one registered
        /// with Splat's Locator when none is passed.
        /// </summary>
        private ILoginService _loginService;

        public bool IsUsernameReadOnly => _isUsernameReadOnly;

        public string Title => _isUsernameReadOnly 
            ? "Enter Password" 
            : "Enter Username and Password";

        public string Username
        {
            get => _username;
            set => this.RaiseAndSetIfChanged(ref _username, value);
        }

        public string Password
        {
            get => _password;
            set => this.RaiseAndSetIfChanged(ref _password, value);
        }

        public bool IsAuthenticated
        {
            get => _isAuthenticated;
            set => this.RaiseAndSetIfChanged(ref _isAuthenticated, value);
        }

        public ReactiveCommand<Unit, ClaimsPrincipal> EnterPasswordCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Passes a null username, which leaves the username editable and makes Title ask for both
        /// fields.
        /// </summary>
        public EnterPasswordDialogViewModel(IScreen screen, ILoginService loginService = null) : this(screen, null, loginService)
        {
        }

        public EnterPasswordDialogViewModel(IScreen screen, string prepopulatedUsername, ILoginService loginService = null)
        {
            _loginService = loginService ?? Locator.Current.GetService<ILoginService>();

            // Update variables and checks based on whether username is prepopulated or not
            _isUsernameReadOnly = !string.IsNullOrEmpty(prepopulatedUsername);
            // A null or empty prepopulated name leaves _username unset and the field editable.
            if (_isUsernameReadOnly) _username = prepopulatedUsername;

            HostScreen = screen;

            EnterPasswordCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var claimsPrincipal = await _loginService.AuthenticateUserAsync(Username, Password, "");
                // A null principal or identity counts as not authenticated, so IsAuthenticated is
                // already false before the result subscriber runs.
                IsAuthenticated = claimsPrincipal?.Identity?.IsAuthenticated ?? false;

                // Clear password
                Password = string.Empty;

                return claimsPrincipal;
            });

            // Runs only when the task completes without throwing. For a null principal,
            // IsAuthenticated was already set to false in the command, so the else branch closes
            // with false. For a principal, the value is read again from its identity and passed to
            // Close.
            EnterPasswordCommand.Subscribe(result => 
            {
                if (result != null)
                {
                    IsAuthenticated = result.Identity?.IsAuthenticated ?? false;
                    this.Log().Info("Credentials Authenticated");
                    Close(IsAuthenticated);
                }
                else
                {
                    Close(IsAuthenticated);
                }
            });

            // Exceptions from AuthenticateUserAsync arrive here instead of at the result
            // subscriber, so Close is not called and the dialog stays open for another try.
            // FailedLoginException and its subclasses get an extra info entry, and every exception
            // is also logged as an error.
            EnterPasswordCommand.ThrownExceptions.Subscribe(ex =>
            {
                if (typeof(FailedLoginException).IsAssignableFrom(ex.GetType()))
                {
                    this.Log().Info("Invalid Login Attempt. " + ex.Message);
                }
                this.Log().ErrorException("Error authenticating crednetials", ex);

                // Clear Password
                Password = string.Empty;
            });

            // Cancelling always closes with false, whatever IsAuthenticated holds.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                Close(false);
            });

            CancelCommand.Subscribe();
        }

        public string UrlPathSegment => "EnterPasswordDialogViewModel";
        public IScreen HostScreen { get; private set; }
        #endregion
    }
}
