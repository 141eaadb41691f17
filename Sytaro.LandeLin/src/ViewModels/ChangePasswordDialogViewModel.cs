/*
 * Wraps a set-password view model in a dialog that closes with true once a password change
 * succeeds, or with false on cancel. The dialog's ChangePassword command is enabled only while the
 * inner model reports matching passwords and a valid password. When run, it forwards to the inner
 * model's own ChangePassword command. A separate subscription on that inner command closes the
 * dialog on the first successful result, so a failed attempt leaves the dialog open.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Core;
using Sytaro.LandeLin.Extensions.Dialogs;

namespace Sytaro.LandeLin.ViewModels
{
    public class ChangePasswordDialogViewModel : CustomDialogViewModel<bool>, IRoutableViewModel, IEnableLogger
    {
        #region Properties

        private ISetOperatorPasswordViewModel _setPasswordVM;

        public ISetOperatorPasswordViewModel SetPasswordVM
        {
            get { return _setPasswordVM; }
            private set { this.RaiseAndSetIfChanged(ref _setPasswordVM, value); } 
        }

        /// <summary>
        /// The user clicks the button to accept the changes.
        /// </summary>
        public ReactiveCommand<Unit, GenericResult> ChangePassword { get; protected set; }

        /// <summary>
        /// User clicks the "cancel button"
        /// </summary>
        public ReactiveCommand<Unit, Unit> Cancel { get; protected set; }
        
        #endregion
        public ChangePasswordDialogViewModel(IScreen screen = null, ISetOperatorPasswordViewModel setPasswordVM = null)
            
        {
            // With no screen passed, the IScreen registered with the Splat locator is used.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            this.SetPasswordVM = setPasswordVM; 
            if(setPasswordVM == null)
            {
                // Unlike the screen, the set-password model has no locator fallback, so the
                // constructor requires it.
                throw new System.Exception("setPasswordVM must be set");
            }

            // Re-evaluated whenever either flag changes or SetPasswordVM itself is replaced; both
            // must be true to enable the command.
            var canAffirm = this.WhenAnyValue(vm => vm.SetPasswordVM.PasswordsMatch, vm => vm.SetPasswordVM.HasValidPassword, (passwordsMatch, hasValidPassword) => passwordsMatch & hasValidPassword);

            this.ChangePassword = ReactiveCommand.CreateFromTask(async () =>
            {
                // Awaiting the observable from Execute yields the inner command's GenericResult,
                // which becomes this command's result.
                return await SetPasswordVM.ChangePassword.Execute();

            }, canAffirm);

            // Runs for each result this command produces, whatever its Succeeded value.
            this.ChangePassword.Subscribe(_ =>
            {
                this.Log().Info("Password Changed");
            });
  
            this.Cancel = ReactiveCommand.Create(() =>
            {
                   Close(false);
            });
            this.Cancel.Subscribe();
            // Listens to the inner command rather than this one, so a success however that command
            // was run closes the dialog; Take(1) limits it to a single Close.
            SetPasswordVM.ChangePassword.Where(x => x.Succeeded).Take(1).Subscribe(result =>
            {
                Close(true);
            });

        }
        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "EditOperatorPasswordDialogViewModel";

    }
}
