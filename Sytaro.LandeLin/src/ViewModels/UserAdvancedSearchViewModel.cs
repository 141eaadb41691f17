using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// ViewModel class to handles the Advanced Search for Users
    /// </summary>
    public class UserAdvancedSearchViewModel : ReactiveObject, IUserAdvancedSearchViewModel
    {
        #region Privates
        private IUserProvider _userProvider;
        /// <summary>
        /// The string sent in is the suggested name and the string returned is the chosen one.
        /// </summary>
        private readonly Interaction<string, string> _savePrompt = new Interaction<string, string>();
        private HeaderViewModel _header;
        private string _searchText;
        private UserAdvancedFilterGroupViewModel _parentFilterGroupVM;
        private ReactiveCommand<Unit, IEnumerable<int>> _submitSearch;
        #endregion

        #region Interactions

        /// <summary>
        /// Gets the interaction used for prompting to save the search.
        /// </summary>
        public Interaction<string, string> SavePrompt
        {
            get => _savePrompt;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the page title.
        /// </summary>
        public string Title
        {
            // The resource is looked up on every read, so a culture change shows on the next
            // binding refresh.
            get => Sytaro.Core.Properties.Resources.ResourceManager.GetString("AdvancedSearch", TranslationSource.Instance.CurrentCulture);
        }

        /// <summary>
        /// Gets the breadcrumb trail.
        /// </summary>
        public IEnumerable<string> Breadcrumbs
        {
            // A new single-item list is built on every read, always holding just the current
            // title.
            get => new List<string> { Title };
        }

        /// <summary>
        /// Gets or sets the page header.
        /// </summary>
        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        /// <summary>
        /// Gets or sets the text used for searching People.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        /// <summary>
        /// Gets or sets the parent Advanced Filter Group
        /// </summary>
        public UserAdvancedFilterGroupViewModel ParentFilterGroupVM
        {
            get => _parentFilterGroupVM;
            set => this.RaiseAndSetIfChanged(ref _parentFilterGroupVM, value);
        }

        /// <summary>
        /// Gets or sets the ReactiveCommand that will submit the search request.
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<int>> SubmitSearch
        {
            get => _submitSearch;
            set => this.RaiseAndSetIfChanged(ref _submitSearch, value);
        }

        /// <summary>
        /// Gets the command that adds a new filter group.
        /// </summary>
        public ReactiveCommand<Unit, Unit> AddFilterGroup { get; private set; }

        /// <summary>
        /// Gets the command that saves the advanced search criteria.
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; private set; }

        /// <summary>
        /// Gets the command that loads the saved search criteria.
        /// </summary>
        public ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }

        /// <summary>
        /// Gets the command that removes the saved advanced search criteria.
        /// </summary>
        public ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; private set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAdvancedSearchViewModel"/> class.
        /// </summary>
        /// <param name="screen">
        /// The screen.
        /// </param>
        /// <param name="userProvider">
        /// The <see cref="IUserProvider"/>.
        /// </param>
        public UserAdvancedSearchViewModel
        (
            IScreen screen,
            IUserProvider userProvider = null
        ) : base()
        {
            // Setup data access
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            HostScreen = screen;

            // The starting filter is an OR group holding one sub-group with a single "last name
            // contains" row and no value yet, so the screen opens with one ready-to-fill last-name
            // condition.
            AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> defaultFilter = new AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>()
            {
                LogicalOperator = LogicalOperatorType.Or,
                SubFilterGroups = new List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>() 
                {
                    new AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>() 
                    {
                        Filters = new List<AdvancedFilter<UserSearchableProperties, UsingRule, string>>() 
                        {
                            new AdvancedFilter<UserSearchableProperties, UsingRule, string>()
                            {
                                SearchProperty = UserSearchableProperties.LastName,
                                SelectedRule = UsingRule.Contains
                            }
                        }
                    }
                }
            };

            ParentFilterGroupVM = new UserAdvancedFilterGroupViewModel(defaultFilter);
            ParentFilterGroupVM.ShowFilters = false;

            SubmitSearch = ReactiveCommand.CreateFromTask(async x =>
            {
                // The group is read from the property on every run, so a search after a load uses
                // the loaded group, not the one that existed when the command was created.
                return await _userProvider.GetUsersByIdUsingFiltersAsync(ParentFilterGroupVM.FilterGroup);
            });

            // Subscribing to ThrownExceptions keeps a failed search from reaching ReactiveUI's
            // default exception handler; the error is only logged and the command stays usable.
            SubmitSearch.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().FatalException("User Advanced Search Error", ex);
            });

            // *** Saved Advanced Filters functionality

            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async _ =>
            {
                // Prompt for the name of the saved filter
                var savedName = "";
                // An existing name is offered as the prompt's default so re-saving keeps it; a
                // blank or whitespace-only name counts as none and the prompt gets "".
                if (!string.IsNullOrWhiteSpace(ParentFilterGroupVM.FilterGroup.SavedFilterName)) 
                {
                    savedName = ParentFilterGroupVM.FilterGroup.SavedFilterName;
                }

                // The view must register a handler for SavePrompt; ReactiveUI's Interaction.Handle
                // throws when no handler is registered, and that exception goes to
                // ThrownExceptions.
                string name = await PromptForSearchSavedNameAsync(savedName);
                // A null answer skips saving, and the current saved list is returned instead, so
                // subscribers still get a list of saved groups either way.
                if (name != null)
                {
                    // The name is set on the group before the provider call so it is stored with
                    // the group; it stays set even if the save throws.
                    ParentFilterGroupVM.FilterGroup.SavedFilterName = name;
                    return await _userProvider.SaveAdvancedUserFilterAsync(ParentFilterGroupVM.FilterGroup);
                }
                else
                {
                    return await _userProvider.GetSavedAdvancedUserFiltersAsync();
                }
            });

            SaveAdvancedSearchCriteria.Subscribe(
                result =>
                {
                    this.Log().Debug("Finished saving user advanced search criteria");
                });

            SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error saving user advanced search criteria", ex);
            });

            LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create((AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> item) =>
            {
                // A new view model is built rather than the current one changed;
                // RaiseAndSetIfChanged then tells bindings that ParentFilterGroupVM was replaced.
                ParentFilterGroupVM = new UserAdvancedFilterGroupViewModel(item);
                // This matches the default set-up in the constructor, so a loaded group is shown
                // the same way as the starting one.
                ParentFilterGroupVM.ShowFilters = false;
                return Unit.Default;
            });

            LoadSelectedSavedAdvancedSearch.Subscribe();

            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> item) =>
            {
                await _userProvider.RemoveSavedAdvancedUserFilter(item);
                return Unit.Default;
            });

            RemoveSavedAdvancedSearchCriteria.Subscribe();
        }

        #region IAdvancedSearchViewModel methods

        /// <summary>
        /// Asks for a new search name
        /// </summary>
        /// <param name="currentName"></param>
        /// <returns></returns>
        public async Task<string> PromptForSearchSavedNameAsync(string currentName = "") => await _savePrompt.Handle(currentName);
        #endregion

        #region IRoutableViewModel

        /// <summary>
        /// Gets the <see cref="IScreen"/> that owns the routable view model.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Gets the <see cref="IRoutableViewModel.UrlPathSegment"/>.
        /// </summary>
        public string UrlPathSegment { get => "advancedusersearch"; }

        #endregion
    }
}
