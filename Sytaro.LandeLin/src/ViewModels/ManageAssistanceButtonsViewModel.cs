/*
 * Backs a screen that lists assistance button configurations, filters them by search text, tracks
 * a multi-selection, and opens edit screens or removes entries. The constructor does all the
 * wiring: it resolves any provider not passed in, then builds reactive pipelines from the button
 * provider's cache and the selection controller into read-only bound collections, and creates
 * commands gated on one permission claim read once at construction. Each time the router makes
 * this instance the current view model, the list is refreshed. Removal asks the view for
 * confirmation through an interaction, then deletes and refreshes. Dispose tears down the
 * pipelines held in the shared disposable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using MahApps.Metro.IconPacks;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Security;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;

/* DOCUMENTATION
 This ViewModel manages the list of AssistanceButtonConfiguration and allows creation,
editing and removal of buttons.  It uses
IAssistanceButtonProvider to access the underlying list and a
SelectionController to handle multi‑selection.
*/

namespace Sytaro.LandeLin.ViewModels
{
    public class ManageAssistanceButtonsViewModel : ReactiveObject, IDisposableRoutableViewModel, IManageAssistanceButtonsViewModel, IContainsHeader
    {
        private Providers.ISettingsProvider _settingsProvider;
        private IAssistanceButtonProvider _buttonProvider;
        private IClientStateProvider _clientStateProvider;
        private IOrganizationProvider _organizationProvider;

        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// Holds the list, selection and refresh subscriptions so that Dispose can end them
        /// together.
        /// </summary>
        private readonly CompositeDisposable _cleanUp;
        /// <summary>
        /// The view must register a handler that shows the message and returns true to proceed;
        /// RemoveButton awaits it before deleting anything.
        /// </summary>
        private readonly Interaction<string, bool> _confirmRemove;
        private HeaderViewModel _header;
        private readonly ReadOnlyObservableCollection<AssistanceButtonConfiguration> _buttonConfigurations;
        private readonly ReadOnlyObservableCollection<AssistanceButtonConfiguration> _selectedButtons;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private readonly ObservableAsPropertyHelper<bool> _isLoadingList;
        private bool _allSelected;
        private string _searchText;
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        private readonly ObservableAsPropertyHelper<Guid> _selectedOrgGuid;
        private bool _hasManagementPermissions = false;

        /// <summary>
        /// Selector for multioperation selection.
        /// </summary>
        private readonly SelectionController<AssistanceButtonConfiguration> _selectionController = new SelectionController<AssistanceButtonConfiguration>();

        // ======================================================================
        // Properties
        // ======================================================================
        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public string Title => "Assistance Buttons";

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReadOnlyObservableCollection<AssistanceButtonConfiguration> ButtonConfigurations => _buttonConfigurations;

        public ReadOnlyObservableCollection<AssistanceButtonConfiguration> SelectedButtons => _selectedButtons;

        public IAttachedSelector Selector => _selectionController;

        public string SelectedItemsText => _selectedItemsText.Value;

        /// <summary>
        /// Guards against reads before the helper is assigned near the end of the constructor;
        /// until then the list reports as not loading.
        /// </summary>
        public bool IsLoadingList => _isLoadingList != null && _isLoadingList.Value;

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool EnableOrganizations => _enableOrganizations.Value;

        public Guid SelectedOrgGuid => _selectedOrgGuid.Value;

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; protected set; }

        public ReactiveCommand<Unit, EditAssistanceButtonViewModel> NewButtonCommand { get; protected set; }

        public ReactiveCommand<AssistanceButtonConfiguration, EditAssistanceButtonViewModel> EditButtonCommand { get; protected set; }

        public ReactiveCommand<AssistanceButtonConfiguration, string> RemoveButtonCommand { get; protected set; }

        public ReactiveCommand<Unit, Unit> DeselectAll { get; protected set; }

        public string UrlPathSegment => "manageassistancebuttons";

        public IScreen HostScreen { get; protected set; }

        // ======================================================================
        // Constructors
        // ======================================================================
        public ManageAssistanceButtonsViewModel(IScreen screen,
            IAssistanceButtonProvider buttonProvider = null,
            Providers.ISettingsProvider settingsProvider = null,
            IClientStateProvider clientStateProvider = null,
            IOrganizationProvider organizationProvider = null,
            string navigationSource = "Cloud Services")
        {
            HostScreen = screen;
            // Header gets this screen's breadcrumb trail and shows the caller-supplied source,
            // "Cloud Services" by default, as its back label.
            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = navigationSource;

            // Each provider passed in wins; a null argument falls back to the Splat locator.
            _buttonProvider = buttonProvider ?? Locator.Current.GetService<IAssistanceButtonProvider>();
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<Providers.ISettingsProvider>();
            _clientStateProvider = clientStateProvider ?? Locator.Current.GetService<IClientStateProvider>();
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();

            _confirmRemove = new Interaction<string, bool>();
            _cleanUp = new CompositeDisposable();

            // Read once here; the permission does not change for this instance, yet it gates the
            // new, edit and remove commands below.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(Security.SytaroClaimTypes.ModuleClaims.UserModuleManage.Type);

            // Only enable organizations if there is more than one org
            _enableOrganizations = _organizationProvider.All.Connect().ToCollection().Select(x => x.Count > 1)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, x => x.EnableOrganizations);

            // Republishes the client state's selected organisation on the main thread so bindings
            // to SelectedOrgGuid are raised on the UI thread.
            _selectedOrgGuid = this.WhenAnyValue(x => x._clientStateProvider.SelectedOrganizationGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, x => x.SelectedOrgGuid);

            // Bind the provider's collection to an observable collection
            _cleanUp.Add(
                _buttonProvider.All.Connect()
                    .Filter(this.WhenAnyValue(x => x.SearchText)
                                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                                .Select(BuildFilter))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _buttonConfigurations, 25)
                    .DisposeMany()
                    .Subscribe());

            // Mirrors the selection controller's items into SelectedButtons on the main thread,
            // using the same reset threshold of 25 as the main list.
            _cleanUp.Add(
                _selectionController.SelectedItems.Connect()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _selectedButtons, 25)
                    .DisposeMany()
                    .Subscribe());

            // Built eagerly (deferSubscription false), so the text is available at once: 0 items
            // gives "No buttons selected", 1 gives "1 button selected", 3 gives "3 buttons
            // selected".
            _selectionController.SelectedItems.Connect().ToCollection().Select(x => 
            {
                var count = x.Count;
                if (count == 0) return "No buttons selected";
                if (count == 1) return "1 button selected";
                return $"{count} buttons selected";
            })
                .ToProperty(this, x => x.SelectedItemsText, out _selectedItemsText, deferSubscription: false);

            // Command to refresh the list
            RefreshCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                // Reloads the provider's cache; the bound list then updates through the filter
                // pipeline rather than from this command's result.
                await _buttonProvider.RefreshAsync();
                return Unit.Default;
            });
            // Refresh failures are only logged here; without this subscription ReactiveUI would
            // rethrow them through its default exception handler.
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().Error(ex, "Error refreshing assistance buttons")).DisposeWith(_cleanUp);
            // IsExecuting is true while a refresh runs, which drives IsLoadingList for a busy
            // indicator.
            _isLoadingList = RefreshCommand.IsExecuting.ObserveOn(RxApp.MainThreadScheduler).ToProperty(this, x => x.IsLoadingList);

            // Refresh when this view model becomes active
            this.WhenAnyObservable(x => x.HostScreen.Router.CurrentViewModel)
                .Where(vm => vm == this)
                .SelectMany(a => RefreshCommand.Execute().Catch(Observable.Empty<Unit>()))
                .Subscribe()
                .DisposeWith(_cleanUp);

            // Shared can-execute signal: new, edit and remove are disabled while
            // HasManagementPermissions is false.
            var hasPermission = this.WhenAnyValue(x => x.HasManagementPermissions);

            // Command to create a new button
            NewButtonCommand = ReactiveCommand.Create(() =>
            {
                // A new configuration starts active, not deleted, in the primary style and
                // requiring confirmation; the other fields keep their type defaults.
                AssistanceButtonConfiguration config = new AssistanceButtonConfiguration
                {
                    IsActive = true,
                    DeleteFlag = false,
                    ButtonStyle = AssistanceButtonStyle.Primary,
                    RequiresConfirmation = true
                };
                // Creation only builds the edit view model; the subscription below performs the
                // navigation.
                return new EditAssistanceButtonViewModel(HostScreen, config, HasManagementPermissions);
            }, hasPermission);

            // Every view model produced by NewButtonCommand is pushed onto the router, so running
            // the command opens the edit screen.
            NewButtonCommand
                .SelectMany(vm => HostScreen.Router.Navigate.Execute(vm))
                .Subscribe();

            // Command to edit an existing button
            EditButtonCommand = ReactiveCommand.Create<AssistanceButtonConfiguration, EditAssistanceButtonViewModel>(button =>
            {
                // A null argument yields a null view model, which the Where filter below drops so
                // no navigation happens.
                if (button == null)
                    return null;
                // The edit screen receives a copy, so changes made there do not touch the instance
                // shown in ButtonConfigurations.
                var config = CloneButtonConfiguration(button);
                return new EditAssistanceButtonViewModel(HostScreen, config, HasManagementPermissions);
            },  hasPermission);

            // Navigates to each non-null edit view model the command produces.
            EditButtonCommand
                .Where(x => x != null)
                .SelectMany(vm => HostScreen.Router.Navigate.Execute(vm))
                .Subscribe();

            // Command to remove a button
            RemoveButtonCommand = ReactiveCommand.CreateFromTask<AssistanceButtonConfiguration, string>(async button =>
            {
                // The returned string is a user-facing status message for success, cancellation or
                // error.
                return await RemoveButton(button);
            }, hasPermission);

            // Clearing the controller flows through the selection pipeline, so SelectedButtons
            // empties and SelectedItemsText becomes "No buttons selected".
            DeselectAll = ReactiveCommand.Create(() => {
                _selectionController.Clear();
            });
        }

        // ======================================================================
        // Helper methods (cloning configuration, filtering, removing)
        // ======================================================================
        private static AssistanceButtonConfiguration CloneButtonConfiguration(AssistanceButtonConfiguration source)
        {
            // Copies only the properties listed here into a fresh object; a null source gives
            // null.
            if (source == null) return null;
            return new AssistanceButtonConfiguration
            {
                AssistanceButtonConfigurationId = source.AssistanceButtonConfigurationId,
                ButtonLabel = source.ButtonLabel,
                ButtonStyle = source.ButtonStyle,
                RequiresConfirmation = source.RequiresConfirmation,
                RequiresNearestDeviceAddress = source.RequiresNearestDeviceAddress,
                ConfirmationMessage = source.ConfirmationMessage,
                SuccessMessage = source.SuccessMessage,
                RequiresBiometrics = source.RequiresBiometrics,
                IncomingMessageSupport = source.IncomingMessageSupport,
                IsActive = source.IsActive,
                DeleteFlag = source.DeleteFlag,
                Notes = source.Notes
            };
        }

        // Build a filter from the search text
        private Func<AssistanceButtonConfiguration, bool> BuildFilter(string searchText)
        {
            // With an empty or whitespace search, every item whose DeleteFlag is false is shown;
            // flagged items are hidden in both branches.
            if (string.IsNullOrWhiteSpace(searchText))
                return button => !button.DeleteFlag;
            // Lowercasing both sides makes matching case-insensitive: searching "Fire" matches a
            // label "Fire Alarm", and text that appears in the ID's string form also matches.
            searchText = searchText.ToLower();
            // A null ButtonLabel counts as no label match, but the item can still match on its ID.
            return button => !button.DeleteFlag && (
                   (button.ButtonLabel?.ToLower().Contains(searchText) ?? false) ||
                   button.AssistanceButtonConfigurationId.ToString().ToLower().Contains(searchText));
        }

        private async Task<string> RemoveButton(AssistanceButtonConfiguration button)
        {
            // The label is embedded in the prompt so the handler can show which button will go.
            var confirmMessage = $"Are you sure you want to remove the button '{button.ButtonLabel}'?";
            // This call sits outside the try block, so an exception from the interaction, such as
            // no registered handler, reaches the command's ThrownExceptions rather than becoming a
            // returned message.
            bool confirmed = await ConfirmRemove.Handle(confirmMessage);
            if (!confirmed)
                return "Remove cancelled.";

            try
            {
                // Deletion is synchronous, then a refresh reloads the cache so the filtered list
                // reflects the removal.
                _buttonProvider.RemoveButtonConfiguration(button.AssistanceButtonConfigurationId);
                await _buttonProvider.RefreshAsync();
                return $"ButtonConfiguration '{button.ButtonLabel}' removed successfully.";
            }
            catch (Exception ex)
            {
                // Errors from removal or refresh are logged and returned as text, so the command
                // completes normally instead of faulting.
                this.Log().Error(ex, "Error removing button");
                return $"Error removing button: {ex.Message}";
            }
        }

        public void Dispose()
        {
            // Ends the list, selection, refresh-logging and activation subscriptions gathered in
            // _cleanUp.
            _cleanUp?.Dispose();
        }
    }
}
