/*
 * Backs a tab that lists one user's credentials and lets an operator add, edit, remove or
 * blacklist them. The constructor wires everything through ReactiveUI commands: settings are
 * fetched into Configuration, LoadCommand fills the shared Credentials collection, and the new and
 * edit commands open an EditCredentialViewModel and swap in its breadcrumbs and header commands.
 * CloseCredentialCommand puts the list's own breadcrumbs, header commands and back command back.
 * Remove and blacklist ask for confirmation through the two interactions, then reload the list. If
 * the credential module check fails, the constructor returns before any command, provider or
 * collection is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DynamicData;
using DynamicData.Binding;
using MahApps.Metro;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Views;
using Sytaro.Security;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Inherits breadcrumbs, header commands and the title field from TabReactiveObject, and swaps
    /// them between the list view and the credential editor.
    /// </summary>
    public class ManageUserCredentialsViewModel : TabReactiveObject, IManageUserCredentialsViewModel
    {
        private ICredentialProvider _credentialProvider;
        private ISettingsProvider _settingsProvider;

        private readonly Interaction<string, bool> _confirmRemove;
        /// <summary>
        /// Asks the view to confirm removing the credential whose printed number is passed in. A
        /// handler must be registered before RemoveCredentialCommand runs, or ReactiveUI throws
        /// UnhandledInteractionException.
        /// </summary>
        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        private readonly Interaction<string, bool> _confirmBlacklist;
        /// <summary>
        /// Asks the view to confirm blacklisting every listed credential, passing the localized
        /// prompt text. It needs a registered handler, as ConfirmRemove does.
        /// </summary>
        public Interaction<string, bool> ConfirmBlacklist => _confirmBlacklist;

        /// <summary>
        /// One dialog manager is shared by every EditCredentialViewModel that this list opens.
        /// </summary>
        private CustomDialogManager _dialogManager = new CustomDialogManager();

        public ReactiveCommand<Unit, IEnumerable<CredentialDTO>> LoadCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> NewCredentialCommand { get; private set; }

        public ReactiveCommand<CredentialDTO, Unit> EditCredentialCommand { get; private set; }

        public ReactiveCommand<CredentialDTO, string> RemoveCredentialCommand { get; private set; }

        /// <summary>
        /// Returns the view model that the router currently shows, after the editor has been
        /// closed.
        /// </summary>
        public ReactiveCommand<Unit, IRoutableViewModel> CloseCredentialCommand { get; private set; }
        /// <summary>
        /// Emits the credentials that the provider reported as blacklisted, or null when the
        /// operator declines.
        /// </summary>
        public ReactiveCommand<Unit, List<Credential>> BlackListAllCredentialsCommand { get; private set; }

        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettingsCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> SelectedTabClick { get; private set; }

        private EditCredentialViewModel _editCredentialVM;
        public EditCredentialViewModel EditCredentialVM
        {
            get => _editCredentialVM;
            // Non-null while a credential is open for editing. SelectedTabClick and
            // CloseCredentialCommand use null to mean that the list is showing.
            set => this.RaiseAndSetIfChanged(ref _editCredentialVM, value);
        }

        private ObservableCollectionExtended<CredentialDTO> _credentials;
        /// <summary>
        /// The constructor fills the backing field directly, and LoadCommand and
        /// RemoveCredentialAsync change the same instance rather than replacing it.
        /// </summary>
        public ObservableCollectionExtended<CredentialDTO> Credentials
        {
            get => _credentials;
            set => this.RaiseAndSetIfChanged(ref _credentials, value);
        }

        private bool _isLoadingList;
        /// <summary>
        /// Set to true when a load starts, and set back to false only after a successful result has
        /// been copied into the list.
        /// </summary>
        public bool IsLoadingList
        {
            get => _isLoadingList;
            private set => this.RaiseAndSetIfChanged(ref _isLoadingList, value);
        }

        private SytaroConfiguration _configuration;
        /// <summary>
        /// May still be null when NewCredentialCommand runs, because the startup fetch is
        /// asynchronous, so that command loads it again when needed.
        /// </summary>
        public SytaroConfiguration Configuration
        {
            get => _configuration;
            set => this.RaiseAndSetIfChanged(ref _configuration, value);
        }

        public bool _autoAddNewCredential = false;
        /// <summary>
        /// Setting this to true runs NewCredentialCommand through the subscription at the end of
        /// the constructor. That command runs only if HasManagementPermissions is true.
        /// </summary>
        public bool AutoAddNewCredential
        {
            get => _autoAddNewCredential;
            set => this.RaiseAndSetIfChanged(ref _autoAddNewCredential, value);
        }

        private bool _hasManagementPermissions = false;
        /// <summary>
        /// Serves as the can-execute signal for NewCredentialCommand and RemoveCredentialCommand.
        /// Editing and blacklisting do not check it.
        /// </summary>
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// Leaves every command, provider and collection null.
        /// </summary>
        public ManageUserCredentialsViewModel()
        {
            
        }

        /// <summary>
        /// Providers that are not passed in are resolved from the Splat locator. Both are optional,
        /// so tests can inject their own.
        /// </summary>
        public ManageUserCredentialsViewModel(IScreen screen, User user, bool autoAddNewCredential = false, ICredentialProvider credentialProvider = null, ISettingsProvider settingsProvider = null)
        {
            // Determine if the current principal has management permissions.
            var permissionService = Locator.Current.GetService<IPermissionService>();
            // Returning here leaves every command null, so a caller or binding that touches them
            // must handle that case.
            if (!permissionService.CheckPermission(helper => helper.CredentialModuleEnabled))
            {
                return;
            }

            // Management rights depend on a claim of the current principal. The value is read
            // once, so a later change to the claims has no effect on this instance.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CredentialModuleManage.Type);

            // Emits the current permission value immediately, then again on each change, for the
            // commands that require management rights.
            var editCredentialExists = this.WhenAnyValue(x => x.HasManagementPermissions);

            _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();

            HostScreen = screen;
            _title = Resources.ResourceManager.GetString("Credentials", TranslationSource.Instance.CurrentCulture);
            // Kept in a local variable because CloseCredentialCommand restores exactly this list
            // when the editor closes.
            var localBreadcrumbs = new List<string>(2);
            AutoAddNewCredential = autoAddNewCredential;

            // Find user name to add to breadcrumbs.
            if (user.LastName != "" && user.FirstName != "")
            {
                // Both names present gives "Last, First". An empty first name gives the last name
                // alone; otherwise the first name alone is used. The tab title is always the
                // second breadcrumb.
                localBreadcrumbs.Add($"{user.LastName}, {user.FirstName}");
                localBreadcrumbs.Add(_title);
            }
            else if (user.FirstName == "")
            {
                localBreadcrumbs.Add($"{user.LastName}");
                localBreadcrumbs.Add(_title);
            }
            else
            {
                localBreadcrumbs.Add($"{user.FirstName}");
                localBreadcrumbs.Add(_title);
            }

            Breadcrumbs = localBreadcrumbs;

            // Clicking the tab while the editor is open closes it and returns to the list.
            SelectedTabClick = ReactiveCommand.Create(() =>
            {
                // Check if the tab control is clicked while a credential is being edited.
                if (EditCredentialVM != null)
                {
                    // Close the credential edit and return to this view.
                    CloseCredentialCommand.Execute(Unit.Default).Subscribe();
                }
                
            });

            // Captures the list's header commands before any editor replaces them, so that
            // CloseCredentialCommand can put them back.
            var localHeaderCommands = HeaderCommands;

            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _credentials = new ObservableCollectionExtended<CredentialDTO>();
            
            GetApplicationSettingsCommand = ReactiveCommand.CreateFromTask(async _ =>
                await _settingsProvider.GetApplicationConfigurationAsync());
            
            // Stores the fetched settings. A failed fetch only logs and leaves Configuration null.
            GetApplicationSettingsCommand
                .Subscribe(configuration => Configuration = configuration);

            GetApplicationSettingsCommand.ThrownExceptions
                .Subscribe(ex => LogHost.Log(this).ErrorException("Error getting application settings", ex));

            // Starts the settings fetch at once, so that Configuration is usually ready before the
            // first new credential is created.
            Observable.Return(Unit.Default).InvokeCommand(GetApplicationSettingsCommand);

            LoadCommand = ReactiveCommand.CreateFromTask<IEnumerable<CredentialDTO>>(async _ =>
            {
                IsLoadingList = true;
                // Reads the list for the user given to the constructor. The user is captured, so
                // this view model always serves that one user.
                return await _credentialProvider.GetCredentialListAsync(user.UserId);
            });

            // A null result is skipped, so the list and IsLoadingList stay as they were.
            LoadCommand.WhereNotNull()
                .Subscribe(result =>
                {
                    _credentials.Clear();
                    foreach (var credential in result)
                    {
                        // A credential that has a crypto ID but no printed number shows its ID as
                        // the number. This changes the DTO before it is added to the list.
                        if (credential.CryptoCredentialId != null && credential.CryptoExternallyPrintedNumber == null)
                        {
                            credential.CryptoExternallyPrintedNumber = credential.CryptoCredentialId;
                        }
                        _credentials.Add(credential);
                    }

                    IsLoadingList = false;
                });

            LoadCommand.ThrownExceptions
                .Subscribe(ex => LogHost.Log(this).ErrorException("Error loading user credentials", ex));

            NewCredentialCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // The new Credential starts with whatever activation and expiration dates its
                // constructor sets. The steps below shift those dates.
                var currentCredential = new Credential(user.UserId);

                // Awaits the async call, then tries the synchronous getter if that still yields
                // null.
                if (Configuration == null)
                {
                    Configuration = await _settingsProvider.GetApplicationConfigurationAsync();
                }

                if (Configuration == null)
                {
                    Configuration = _settingsProvider.GetApplicationConfiguration();
                }

                // Check to see if we have to set an expiration date on the credential.
                if (Configuration.ExpirationPeriod == 0) currentCredential.ExpirationDate = currentCredential.ExpirationDate.AddMonths(60);

                // An ExpirationPeriod of 0 first adds 60 months. Setting 0 then adds
                // ExpirationPeriod months, and setting 1 adds ExpirationPeriod years. For example,
                // period 0 with setting 0 gives +60 months, and period 2 with setting 1 gives +2
                // years. Any other setting leaves the date alone.
                if (Configuration.DefaultExpirationSetting == 0)
                    currentCredential.ExpirationDate = currentCredential.ExpirationDate.AddMonths(Configuration.ExpirationPeriod);
                else if (Configuration.DefaultExpirationSetting == 1)
                    currentCredential.ExpirationDate = currentCredential.ExpirationDate.AddYears(Configuration.ExpirationPeriod);

                // A date after 1 January 2100 is moved back into 2099 with the same month and day,
                // so 2105-03-15 becomes 2099-03-15. A date of exactly 2100-01-01 is kept.
                if (currentCredential.ExpirationDate.CompareTo(new DateTime(2100,1,1)) > 0)
                {
                    currentCredential.ExpirationDate =
                        new DateTime(2099, currentCredential.ExpirationDate.Month, currentCredential.ExpirationDate.Day);
                }

                // Times come as "H:M" strings. Both must split into two parts before either is
                // parsed. Otherwise, or when parsing fails, the hour and minute stay 0, which
                // means midnight.
                if (Configuration.EnablePreciseCredentialActivation)
                {
                    // We must setup the activation/expiration timing.

                    var expirationTimeParts = Configuration.DefaultExpirationTime.Split(':');
                    var activationTimeParts = Configuration.DefaultActivationTime.Split(':');

                    var activationHour = 0;
                    var activationMinute = 0;

                    var expirationHour = 0;
                    var expirationMinute = 0;

                    if (expirationTimeParts.Length == 2 && activationTimeParts.Length == 2)
                    {
                        int.TryParse(activationTimeParts[0], out activationHour);
                        int.TryParse(activationTimeParts[1], out activationMinute);

                        int.TryParse(expirationTimeParts[0], out expirationHour);
                        int.TryParse(expirationTimeParts[1], out expirationMinute);
                    }

                    // The time is applied only if it falls in range. For example, "17:30" sets
                    // 17:30 local time, while "25:00" leaves the expiration time unchanged.
                    if (expirationHour < 24 && expirationMinute < 60)
                    {
                        currentCredential.ExpirationDate =
                            new DateTime(
                                currentCredential.ExpirationDate.Year,
                                currentCredential.ExpirationDate.Month,
                                currentCredential.ExpirationDate.Day,
                                    expirationHour,
                                    expirationMinute,
                                    0, DateTimeKind.Local);
                    }

                    if (activationHour < 24 && activationMinute < 60)
                    {
                        currentCredential.ActivationDate =
                            new DateTime(
                                currentCredential.ActivationDate.Year,
                                currentCredential.ActivationDate.Month,
                                currentCredential.ActivationDate.Day,
                                activationHour,
                                activationMinute,
                                0, DateTimeKind.Local);
                    }


                }

                // IsNew tells the editor that it is creating a credential, not updating one.
                currentCredential.IsNew = true;
                EditCredentialVM =
                    new EditCredentialViewModel(HostScreen, currentCredential, user, _dialogManager);

                // While the editor is open, the tab shows the editor's breadcrumbs and header
                // commands in place of the list's.
                Breadcrumbs = EditCredentialVM.Breadcrumbs;
                HeaderCommands = EditCredentialVM.HeaderCommands;

                // Update the header command to return the view back to the list.
                var currentViewModel = screen.Router.GetCurrentViewModel();
                // The routed page's back button is pointed at CloseCredentialCommand, so going
                // back closes the editor instead of leaving the page.
                if (currentViewModel is IContainsHeader currentViewModelIContains)
                {
                    currentViewModelIContains.Header.BackCommand = CloseCredentialCommand;
                }

            }, editCredentialExists);

            NewCredentialCommand.ThrownExceptions
                .Subscribe(ex => LogHost.Log(this).ErrorException("Error on NewCredentialCommand", ex));

            Observable.Return(Unit.Default).InvokeCommand(GetApplicationSettingsCommand);

            EditCredentialCommand = ReactiveCommand.Create<CredentialDTO, Unit>(credentialParam =>
            {
                // Loads the full credential from the provider by ID. The list holds only DTOs.
                var selectedCredential = _credentialProvider.GetCredential(credentialParam.CredentialId);
                // IsNew is set to false so that the editor treats the credential as existing.
                selectedCredential.IsNew = false;

                EditCredentialVM =
                    new EditCredentialViewModel(HostScreen, selectedCredential, user, _dialogManager);

                Breadcrumbs = EditCredentialVM.Breadcrumbs;
                HeaderCommands = EditCredentialVM.HeaderCommands;

                // Update the header command to return the view back to the list.
                var currentViewModel = screen.Router.GetCurrentViewModel();
                if (currentViewModel is IContainsHeader currentViewModelIContains)
                {
                    currentViewModelIContains.Header.BackCommand = CloseCredentialCommand;
                }

                return Unit.Default;
            });

            // An empty subscription, with its errors logged by the ThrownExceptions subscription
            // below.
            EditCredentialCommand.Subscribe();
            EditCredentialCommand.ThrownExceptions
                .Subscribe(ex => LogHost.Log(this).ErrorException("Error on NewCredentialCommand", ex));

            // Reloads the list whenever the edited credential is replaced (after its save).
            this.WhenAnyValue(x => x.EditCredentialVM.Credential).Where(x => x != null)
                .Select(_ => Unit.Default).InvokeCommand(this, x => x.LoadCommand);

            // Undoes what the new and edit commands did: it clears the editor, restores the saved
            // breadcrumbs and header commands, and resets the back command to its default.
            CloseCredentialCommand = ReactiveCommand.Create<IRoutableViewModel>(() =>
            {
                // Clear the EditCredentialVM.
                EditCredentialVM = null;

                Breadcrumbs = localBreadcrumbs;
                HeaderCommands = localHeaderCommands;

                var currentViewModel = screen.Router.GetCurrentViewModel();
                if (currentViewModel is IContainsHeader currentViewModelIContains)
                {
                    currentViewModelIContains.Header.BackCommand = currentViewModelIContains.Header.BackCommandDefault;
                }

                return currentViewModel;
            });

            CloseCredentialCommand.ThrownExceptions
                .Subscribe(ex => LogHost.Log(this).ErrorException("Error closing credential", ex));

            _confirmRemove = new Interaction<string, bool>();
            _confirmBlacklist = new Interaction<string, bool>();

            // Runs the confirmation and removal, then waits for a full reload before it emits the
            // name. The name is empty when the operator cancels.
            RemoveCredentialCommand = ReactiveCommand.CreateFromTask<CredentialDTO, string>(async credential =>
            {
                var removedCredentialName = await RemoveCredentialAsync(credential);
                await LoadCommand.Execute();
                return removedCredentialName;
            }, editCredentialExists);
            // An empty name means the operator declined. Otherwise the removal is logged with the
            // current principal's identity name.
            RemoveCredentialCommand.Subscribe(removedCredentialName =>
            {
                if (removedCredentialName != string.Empty)
                {
                    // Log the credential removal.
                    var operatorName = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                    LogHost.Log(this).Info($"Credential '{removedCredentialName}' was removed by operator '{operatorName}'.");
                }
                else
                {
                    // User cancelled remove.
                    LogHost.Log(this).Debug("Remove credential was canceled'.");
                }
            });

            RemoveCredentialCommand.ThrownExceptions
                .Subscribe(ex => LogHost.Log(this).ErrorException("Error removing credential", ex));

            // Only the credentials currently in the list are blacklisted, one after another. A
            // null result from the provider is left out of the returned list. The list is reloaded
            // once, after the loop.
            BlackListAllCredentialsCommand = ReactiveCommand.CreateFromTask(async param =>
            {
                var confirmation = await _confirmBlacklist.Handle(Resources.ResourceManager.GetString("UsersBlacklistCredentials", TranslationSource.Instance.CurrentCulture));
                if (confirmation)
                {
                    var blacklistedCredentials = new List<Credential>();
                    foreach (var credential in Credentials)
                    {
                        var blacklistedCredential = 
                            await _credentialProvider.BlacklistCredentialAsync(credential.CredentialId);
                        if (blacklistedCredential != null) blacklistedCredentials.Add(blacklistedCredential);
                    }
                    
                    await LoadCommand.Execute();

                    return blacklistedCredentials;
                }
                // A declined confirmation gives null, not an empty list, and does not reload.
                return null;
            });

            BlackListAllCredentialsCommand.Subscribe(blacklistedCredentials =>
            {
            });

            // Run the new credential command when AutoAddNewCredential is checked.
            this.WhenAnyValue(x => x.AutoAddNewCredential).Where(x => x)
                .Select(_ => Unit.Default).InvokeCommand(this, x => x.NewCredentialCommand);
            
        }

        /// <summary>
        /// Removes the credential through the provider first, then takes the matching DTO out of
        /// the local list, so the view updates before the reload. Returns the printed number, or an
        /// empty string when the operator cancels.
        /// </summary>
        private async Task<string> RemoveCredentialAsync(CredentialDTO credential)
        {
            var credentialName = credential.CryptoExternallyPrintedNumberString;
            var confirmation = await _confirmRemove.Handle(credentialName);

            if (confirmation)
            {
                _credentialProvider.RemoveCredential(credential.CredentialId);

                // Looks the item up by ID, because the DTO passed in may not be the same instance
                // that the list holds after a reload.
                var credentialToRemove =
                    Credentials.FirstOrDefault(x => x.CredentialId == credential.CredentialId);

                Credentials.Remove(credentialToRemove);
            }
            else
            {
                credentialName = string.Empty;
            }

            return credentialName;
        }


        #region IRoutableViewModel

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// The route segment that ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment => "manageusercredentials";


        #endregion

        #region IDisposable
        /// <summary>
        /// OnDispose runs only when the object returned here is disposed.
        /// </summary>
        IDisposable Dispose() => Disposable.Create(() => OnDispose());

        void OnDispose()
        {
            LoadCommand.Dispose();
            EditCredentialCommand.Dispose();
            RemoveCredentialCommand.Dispose();
            NewCredentialCommand.Dispose();
        }

        /// <summary>
        /// Disposing through the IDisposable interface does nothing, so the commands are released
        /// only through the disposable that Dispose() returns.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        #endregion
    }

}
