/*
 * A ReactiveUI view model that builds, runs, saves, loads and deletes advanced credential searches
 * on a navigable screen. Its shared state is a single root filter group view model, and each
 * command reads its FilterGroup when it runs. SubmitSearch sends that group to the credential
 * provider, SaveAdvancedSearchCriteria names it and saves it, and LoadSelectedSavedAdvancedSearch
 * replaces it with a saved group. Saving asks the view for a name through the SavePrompt
 * interaction, so a handler must be registered before the command runs. Errors from searching,
 * saving and removing are logged through ThrownExceptions subscriptions.
 */
using System.ComponentModel;
using System.Collections.Generic;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.LandeLin.Providers;
using Splat;
using System.Threading.Tasks;
using System.Linq;
using System;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Client.Entities;
using Sytaro.Core.Helpers;
namespace Sytaro.LandeLin.ViewModels
{
    public class MobileCredentialAdvancedSearchViewModel : ReactiveObject, ICredentialAdvancedSearchViewModel
    {
        /// <summary>
        /// The title is looked up in the current culture on every read, and Breadcrumbs builds a
        /// new one-item list from it each time, so both follow a language change.
        /// </summary>
        public string Title { get { return Sytaro.Core.Properties.Resources.ResourceManager.GetString("AdvancedSearch", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture); } }
        public IEnumerable<string> Breadcrumbs { get => new List<string> { Title }; }
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment { get { return "advancedcredentialsearch"; } }

        private ICredentialProvider _credentialProvider;
        #region Bindable Props with local props
        private HeaderViewModel _header;
        public HeaderViewModel Header { get { return _header; } set { this.RaiseAndSetIfChanged(ref _header, value); } }


        private string _searchText;
        
        public string SearchText { get { return _searchText; } set { this.RaiseAndSetIfChanged(ref _searchText, value); } }

        private CredentialAdvancedFilterGroupViewModel _parentFilterGroupVM;
        public CredentialAdvancedFilterGroupViewModel ParentFilterGroupVM { get =>  _parentFilterGroupVM; set { this.RaiseAndSetIfChanged(ref _parentFilterGroupVM, value); } }
        #endregion
        private readonly Interaction<string, string> _savePrompt;
        public Interaction<string, string> SavePrompt => _savePrompt;
        #region Commands
        public ReactiveCommand<Unit, IEnumerable<CredentialDTO>> SubmitSearch { get; private set; }
        public ReactiveCommand<Unit, Unit> AddFilterGroup { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }
        #endregion
        public MobileCredentialAdvancedSearchViewModel(IScreen screen, ICredentialProvider credentialProvider = null)
        {
            HostScreen = screen;
            // A provider passed in is used first; the Splat locator is consulted only when the
            // argument is null.
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _savePrompt = new Interaction<string, string>();
            #region ParentVM Setup
            // The root group joins its subgroups with Or. It starts with one subgroup that holds a
            // single filter, Name contains an empty string, which gives the editor one blank row
            // to fill in.
            var filterGroup = new AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>() 
            { 
                LogicalOperator = LogicalOperatorType.Or,
                SubFilterGroups = new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>() { new AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>() { Filters = new List<AdvancedFilter<CredentialSearchableProperties, UsingRule, string>>() { new AdvancedFilter<CredentialSearchableProperties, UsingRule, string>() { SearchProperty = CredentialSearchableProperties.Name, SelectedRule = UsingRule.Contains, SearchValue = "" } } } } 
            };
            
            // The root is created with ShowFilters off, and the same is done again when a saved
            // search is loaded, so both paths display alike.
            ParentFilterGroupVM = new CredentialAdvancedFilterGroupViewModel(filterGroup) { ShowFilters = false };
            #endregion
            #region SubmitSearch Setup
        

            // ParentFilterGroupVM is read when the command executes, not when it is created, so a
            // search loaded later is the one submitted.
            SubmitSearch = ReactiveCommand.CreateFromTask(async x => await _credentialProvider.GetCredentialsUsingFiltersAsync(ParentFilterGroupVM.FilterGroup));
            SubmitSearch.ThrownExceptions
                .Subscribe(ex =>
                {
                    this.Log().FatalException("Door Advanced Search Error", ex);
                });
            #endregion

            #region SaveAdvancedSearchCriteria Command
            // A saved name that is not blank becomes the prompt's default; otherwise the prompt
            // gets an empty string. A null answer counts as a cancel: nothing is saved, and the
            // stored list is fetched instead, so the command still emits the list. For example, if
            // the group was saved as "Lobby" and the prompt returns "Lobby 2", the name is
            // overwritten and the group is saved under "Lobby 2".
            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask<IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>>(async (_) =>
            {
                string result = "";
                if (!string.IsNullOrWhiteSpace(ParentFilterGroupVM.FilterGroup.SavedFilterName))
                    result = ParentFilterGroupVM.FilterGroup.SavedFilterName;
                var prompResult = await PromptForSearchSavedNameAsync(result);
                if (prompResult != null)
                {
                    // The name is set on the group before the save call, so the group keeps it
                    // even if saving throws.
                    ParentFilterGroupVM.FilterGroup.SavedFilterName = prompResult;
                    return await _credentialProvider.SaveAdvancedCredentialFilterAsync(ParentFilterGroupVM.FilterGroup);
                }
                else
                {
                    return await _credentialProvider.GetSavedAdvancedCredentialFiltersAsync();
                }
                
            });
            SaveAdvancedSearchCriteria.Subscribe(result =>
            {
                this.Log().Debug("Finished saving door advanced search criteria");
            });
            SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error saving door advanced search criteria", ex);
            });
            #endregion
            #region LoadSelectedSavedAdvancedSearch Command
            LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit>(filter =>
            {
                
                // The whole view model is replaced, which raises a change notification so bindings
                // switch to the loaded group.
                ParentFilterGroupVM = new CredentialAdvancedFilterGroupViewModel(filter);
                ParentFilterGroupVM.ShowFilters = false;
                return Unit.Default;
            });
            LoadSelectedSavedAdvancedSearch.Subscribe();

            #endregion
            #region RemoveSavedAdvancedSearchCriteria Command
            // This only asks the provider to delete the group; no list held here is refreshed
            // afterwards.
            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit>(async filter =>
            {
                await _credentialProvider.RemoveSavedAdvancedUserFilter(filter);
                return Unit.Default;
            });
            RemoveSavedAdvancedSearchCriteria.Subscribe();
            RemoveSavedAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error removing door advanced search criteria", ex);
            });
            #endregion
        }

        /// <summary>
        /// Handle waits for the view's handler to supply a name. If no handler is registered,
        /// ReactiveUI throws, and the exception reaches SaveAdvancedSearchCriteria's
        /// ThrownExceptions log.
        /// </summary>
        private async Task<string> PromptForSearchSavedNameAsync(string currentName = "")
        {
            return await _savePrompt.Handle(currentName);
        }
        
    }
}
