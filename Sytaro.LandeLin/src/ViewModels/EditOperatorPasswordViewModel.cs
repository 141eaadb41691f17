/*
 * Exposes an operator's password change as a tab. Its header button runs the password command of a
 * nested SetOperatorPasswordViewModel, built for the same operator with the same provider. The
 * command object is shared rather than wrapped, so the subscriptions added here run alongside any
 * the nested view model holds. The title and breadcrumbs are resolved once, in the culture current
 * at construction, and do not follow later culture changes.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using ReactiveUI;
    using Splat;
    using Sytaro.LandeLin.Providers;
    using Sytaro.Core;
    using Sytaro.Core.Localization;
    using Sytaro.Core.UI;
    using Sytaro.Client.Entities;
    using Res = Sytaro.Core.Properties.Resources;

    public class EditOperatorPasswordViewModel : TabReactiveObject, IEditOperatorPasswordViewModel
    {
        private IOperatorProvider _operatorProvider;
        private Operator _operator;

        public Operator Operator
        {
            get => _operator;
            set => this.RaiseAndSetIfChanged(ref _operator, value);
        }

        private ISetOperatorPasswordViewModel _setPasswordVM;
        public ISetOperatorPasswordViewModel SetPasswordVM
        {
            get => _setPasswordVM;
            private set => this.RaiseAndSetIfChanged(ref _setPasswordVM, value);
        }

        bool _hasManagementPermissions = false;
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReactiveCommand<Unit, GenericResult> ChangePassword { get; protected set; }

        public EditOperatorPasswordViewModel(
            IScreen screen,
            Operator o,
            IOperatorProvider operatorProvider = null)
        {
            Operator = o;

            // An injected provider wins; otherwise the one registered with the Splat locator is
            // used, and that same instance is handed to the nested view model.
            _operatorProvider = operatorProvider ?? Locator.Current.GetService<IOperatorProvider>();

            SetPasswordVM =  new SetOperatorPasswordViewModel(Operator, _operatorProvider);
            _title = Res.ResourceManager.GetString("OperatorChangePassword", TranslationSource.Instance.CurrentCulture);
            // o must be non-null, because its UserName is read directly here; the breadcrumb trail
            // is the operator's user name followed by the title.
            var un = Operator.UserName;
            Breadcrumbs = new List<string> { un, _title};
            ChangePassword = SetPasswordVM.ChangePassword;

            ChangePassword.Subscribe(result =>
            {
                this.Log().Debug("ChangePassword called from Edit Operator Password View Model");
            });

            // Subscribing to ThrownExceptions keeps ReactiveUI from routing a failed execution to
            // its default exception handler; here the failure is logged instead.
            ChangePassword.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error changing operator password", ex);
            });

            // A single header button, labelled with the same localized string as the title,
            // executes the shared password command.
            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper
                {
                    Content = Res.ResourceManager.GetString("OperatorChangePassword", TranslationSource.Instance.CurrentCulture),
                    Command = ChangePassword
                },
            };
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get => @"editoperatorpassword";
        }
    }
}
