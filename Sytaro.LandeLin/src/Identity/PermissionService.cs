/*
 * Gates a module on the operator's permissions. CheckPermission runs a caller predicate against
 * the shared PrincipalModulePermissionHelper instance and returns its result. On failure it logs a
 * warning, shows a modal Access Denied box, then routes the host screen back one step.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Claims;
using System.Windows;
using Sytaro.Security;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.Identity
{
    public class PermissionService : IPermissionService, IEnableLogger
    {

        private readonly IScreen _hostScreen;
        private readonly ClaimsPrincipal _currentPrincipal;

        public PermissionService(IScreen hostScreen, ClaimsPrincipal currentPrincipal)
        {
            _hostScreen = hostScreen;
            _currentPrincipal = currentPrincipal;
        }

        public bool CheckPermission(Func<PrincipalModulePermissionHelper, bool> permissionCheck)
        {
            var result = permissionCheck(PrincipalModulePermissionHelper.Instance);
                                  
            if(!result)
            {
                NavigateToDashboard();
                return false;
            }

            return true;
        }

        private void NavigateToDashboard()
        {
            string message = "Your operator does not have access to this module";
            this.Log().Warn(message);
            MessageBox.Show(message, "Access Denied", MessageBoxButton.OK, MessageBoxImage.Warning);

            // MessageBox.Show blocks until dismissed, so this 10 ms timer starts only afterwards.
            // NavigateBack then runs on the UI thread after CheckPermission has already returned
            // false. InvokeCommand skips it if the command cannot execute at that moment.
            Observable.Timer(TimeSpan.FromMilliseconds(10))
                      .ObserveOn(RxApp.MainThreadScheduler)
                      .Select(_ => Unit.Default)
                      .InvokeCommand(_hostScreen.Router.NavigateBack);
        }

    }
}
