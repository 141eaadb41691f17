/*
 * Backs the general tab for registering a new operator or editing an existing one, working on the
 * Operator passed in and on the shared operator provider. The constructor derives validity flags
 * for first, last and user name from that Operator and exposes one header command: Register for
 * new operators, Save otherwise. For new operators it also builds a password sub-view-model and
 * loads the role list in the background. After a successful register or save of a new operator,
 * the current route is popped and replaced: with the operator list after Register, or with the
 * full edit screen after Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Windows;
using ReactiveUI;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using Sytaro.Security;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditOperatorGeneralViewModel : TabReactiveObject, IEditOperatorGeneralViewModel
    {
        private IOperatorProvider _operatorProvider;
        private ICustomDialogManager _dialogManager;

        private Operator _operator;
        private ISetOperatorPasswordViewModel _setPasswordVM;
        private List<SimpleKeyValuePair> _availableRoles;
        private SimpleKeyValuePair _selectedRole;
        private ObservableAsPropertyHelper<bool> _validFirstName;
        private ObservableAsPropertyHelper<bool> _validLastName;
        private ObservableAsPropertyHelper<bool> _validUserName;
        private bool _hasManagementPermissions = false;

        /// <summary>
        /// The lookahead limits the whole string to 2–35 characters. The group requires each letter
        /// or digit to be followed by at most one of . _ @ [ ] -, so a name cannot start with a
        /// separator or hold two in a row: "jo.ng" and "jo-" match, ".jo" and "jo..ng" fail.
        /// </summary>
        private static Regex allowedUserNameRegEx = new Regex(@"^(?=.{2,35}$)([A-Za-z0-9][._@\[\]-]?)*$", RegexOptions.Compiled);

        /// <summary>
        /// ProcessSave sends a message through this interaction and awaits the boolean reply from
        /// whichever handler is registered.
        /// </summary>
        private readonly Interaction<string, bool> _saveConfirmation;

        public Operator Operator
        {
            get => _operator;
            set => this.RaiseAndSetIfChanged(ref _operator, value);
        }

        public ISetOperatorPasswordViewModel SetPasswordVM
        {
            get => _setPasswordVM;
            private set => this.RaiseAndSetIfChanged(ref _setPasswordVM, value);
        }

        public List<SimpleKeyValuePair> AvailableRoles
        {
            get => _availableRoles;
            set => this.RaiseAndSetIfChanged(ref _availableRoles, value);
        }

        public SimpleKeyValuePair SelectedRole
        {
            get => _selectedRole;
            set => this.RaiseAndSetIfChanged(ref _selectedRole, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// The three flags are read from helpers wired to the Operator's name properties in the
        /// constructor; each starts as false.
        /// </summary>
        public bool HasValidFirstName => _validFirstName.Value;
        public bool HasValidLastName => _validLastName.Value;
        public bool HasValidUserName => _validUserName.Value;

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public ReactiveCommand<System.Reactive.Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }
        public ReactiveCommand<System.Reactive.Unit, GenericSaveEventArgs> RegisterCommand { get; protected set; }

        public EditOperatorGeneralViewModel(IScreen screen, Operator o, IOperatorProvider operatorProvider = null)
        {
            HostScreen = screen;
            // An injected provider wins; otherwise it is resolved from the Splat locator so every
            // command below uses the same instance.
            _operatorProvider = operatorProvider ?? Locator.Current.GetService<IOperatorProvider>();
            _dialogManager = Locator.Current.GetService<ICustomDialogManager>();

            // The claim is checked once at construction, so later permission changes on the
            // principal are not picked up.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(Security.SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);

            // this is used by the save command...
            var hasManagementPermissions = this.WhenAnyValue(x => x.HasManagementPermissions);

            // o must not be null, because IsNew is read from it right after.
            Operator = o;

            if (Operator.IsNew)
            {
                // Only new operators get a password sub-view-model; for existing ones
                // SetPasswordVM stays null.
                SetPasswordVM = new SetOperatorPasswordViewModel(Operator, _operatorProvider);
                // Not awaited: roles arrive after the constructor returns, so SelectedRole can
                // still be null when Register runs, and then no role is added.
                LoadAvailableRolesAsync();
            }

            _title = Core.Properties.Resources.ResourceManager.GetString("General", TranslationSource.Instance.CurrentCulture);


            string headerText = "";
            // An OperatorUserId of 0 means the operator is not stored yet, so the tab is titled
            // Register and the breadcrumb shows the "OperatorNew" text instead of the user name.
            if (Operator != null && Operator.OperatorUserId != 0)
            {
                headerText = Operator.UserName;
            }
            else
            {
                _title = Core.Properties.Resources.ResourceManager.GetString("Register", TranslationSource.Instance.CurrentCulture);
                headerText = Core.Properties.Resources.ResourceManager.GetString("OperatorNew", TranslationSource.Instance.CurrentCulture);
            }
            // Breadcrumbs read header first, then tab title, e.g. ["jdoe", "General"] for an
            // existing operator.
            Breadcrumbs = new List<string>(2) { headerText, _title };

            // populate the observable when the first name changes...
            this.WhenAnyValue(x => x.Operator.FirstName, (n) => !string.IsNullOrWhiteSpace(n))
                .ToProperty(this, x => x.HasValidFirstName, out _validFirstName, initialValue: false);
            // populate the observable when the last name changes...
            this.WhenAnyValue(x => x.Operator.LastName, (n) => !string.IsNullOrWhiteSpace(n))
                .ToProperty(this, x => x.HasValidLastName, out _validLastName, initialValue: false);
            // populate the observable when the username changes...
            this.WhenAnyValue(x => x.Operator.UserName, (n) => IsUserNameValid(n))
                .ToProperty(this, x => x.HasValidUserName, out _validUserName, initialValue: false);

            _saveConfirmation = new Interaction<string, bool>();


            // Save is gated only by the management permission, not by the name validity flags.
            SaveCommand = ReactiveCommand.CreateFromTask(
                async _ => await _operatorProvider.SaveOperatorAsync(Operator),
                hasManagementPermissions);

            // Each successful save result goes to ProcessSave; exceptions go to ThrownExceptions
            // below instead.
            SaveCommand.Subscribe(result => ProcessSave(result));

            SaveCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException($"Error Saving Operator", ex));


            // Register needs all six inputs: the permission, both names, a valid user name, a
            // valid password and matching passwords.
            var canRegister = this.WhenAnyValue(
                p => p.HasManagementPermissions,
                f => f.HasValidFirstName,
                l => l.HasValidLastName,
                u => u.HasValidUserName,
                vp => vp.SetPasswordVM.HasValidPassword,
                mp => mp.SetPasswordVM.PasswordsMatch,
                (p, f, l, u, vp, mp) =>
                {
                    // With valid names and password but mismatched confirmation, p through vp are
                    // all true and mp is false, so the result is false.
                    if (!p || !f || !l || !u || !vp)
                        return false;
                    return mp;
                });


            RegisterCommand = ReactiveCommand.CreateFromTask(
                async _ => {
                    var result = await _operatorProvider.RegisterAsync(Operator, SetPasswordVM.NewPassword);
                    // The role is added only after registration returns an Operator with a
                    // positive id and a role is selected. If AddRoleAsync throws, the error is
                    // logged and the result is still returned, so the subscriber below runs for
                    // the registered operator.
                    if (result?.SavedObject != null && SelectedRole != null)
                    {
                        // If SavedObject is not an Operator, the id falls back to 0 and no role is
                        // added.
                        var operatorId = (result.SavedObject as Operator)?.OperatorUserId ?? 0;
                        if (operatorId > 0)
                        {
                            try
                            {
                                await _operatorProvider.AddRoleAsync(operatorId, SelectedRole.Value);
                            }
                            catch (Exception ex)
                            {
                                this.Log().ErrorException("Error Adding Role To New Operator ", ex);
                            }
                        }
                    }
                    return result;
                },
                canRegister);

            // Runs after a successful register and takes the operator returned by the provider,
            // which carries the stored id, in place of the one being edited.
            RegisterCommand.Subscribe(result =>
            {
                if (result?.SavedObject != null)
                {
                    Operator = result.SavedObject as Operator;
                    if (result.IsNew)
                    {
                        _operator.IsNew = false;
                        // The current entry is removed before navigating, so going back from the
                        // operator list does not return to the finished registration form.
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                        var _ = HostScreen.Router.Navigate.Execute(new ManageOperatorsViewModel(HostScreen, _operatorProvider, "Admin"));
                    }
                }
            });

            RegisterCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error Registering New Operator ", ex));


            if (Operator.IsNew)
                HeaderCommands = new List<CommandWrapper>()
                {
                    new CommandWrapper() { Content = Core.Properties.Resources.ResourceManager.GetString("OperatorRegisterNew", TranslationSource.Instance.CurrentCulture), Command = RegisterCommand }
                };
            else
                HeaderCommands = new List<CommandWrapper>()
                {
                    new CommandWrapper() { Content = Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
                };
        }

        /// <summary>
        /// For a non-null SavedObject, it awaits the confirmation reply, then takes the saved
        /// operator. If the provider reports it as new, it swaps the current route for a full
        /// EditOperatorViewModel. A null SavedObject does nothing.
        /// </summary>
        private async void ProcessSave(GenericSaveEventArgs result)
        {
            if (result.SavedObject != null)
            {
                var response = await _saveConfirmation.Handle(string.Format(Core.Properties.Resources.ResourceManager.GetString("OperatorSaveConfirm", TranslationSource.Instance.CurrentCulture)));
                Operator = result.SavedObject as Operator;
                if (result.IsNew)
                {
                    // Clearing IsNew makes the EditOperatorViewModel built below add its
                    // organisations, roles and password tabs, not just this one.
                    _operator.IsNew = false;
                    HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                    var _ = HostScreen.Router.Navigate.Execute(new EditOperatorViewModel(HostScreen, _operator, _operatorProvider));
                }
            }
        }

        /// <summary>
        /// The whitespace check runs first, so null never reaches Regex.IsMatch, which would throw
        /// on it; "  " and "a" both return false.
        /// </summary>
        private static bool IsUserNameValid(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName) ||
                !allowedUserNameRegEx.IsMatch(userName))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// A null role list becomes an empty list. A non-empty list preselects its first entry. On
        /// failure the error is logged and the list is emptied, leaving SelectedRole unchanged.
        /// </summary>
        private async void LoadAvailableRolesAsync()
        {
            try
            {
                var roles = await _operatorProvider.GetAllRolesAsync();
                AvailableRoles = roles?.ToList() ?? new List<SimpleKeyValuePair>();
                if (AvailableRoles.Any())
                {
                    SelectedRole = AvailableRoles.First();
                }
            }
            catch (Exception ex)
            {
                this.Log().ErrorException("Failed to load operator roles", ex);
                AvailableRoles = new List<SimpleKeyValuePair>();
            }
        }

        #region IRoutableViewModel Implementation

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                // Route segment used by the ReactiveUI router for this view-model.
                return @"editoperatorgeneral";
            }
        }

        #endregion
    }
}
