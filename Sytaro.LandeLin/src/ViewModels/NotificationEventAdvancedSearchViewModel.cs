/*
 * Drives an advanced search over notification events: the constructor builds a default filter
 * tree, wraps it in a group view model and wires commands that all go through the notification
 * event provider. Submit searches with the current filter group, save asks the view for a name
 * through SavePrompt and stores the group, load swaps in a chosen saved group, and remove deletes
 * a saved group. Each command reads ParentFilterGroupVM when it runs, so after a load every
 * command acts on the loaded group. The view must handle SavePrompt before a save is run, since
 * saving awaits that interaction.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    public class NotificationEventAdvancedSearchViewModel : ReactiveObject, INotificationEventAdvancedSearchViewModel, IContainsHeader
    {
        #region DEPENDENCIES

        private INotificationEventProvider _notificationEventProvider;

        #endregion

        /// <summary>
        /// The view answers this interaction with the name to save under, given the current name as
        /// input; a null answer is treated as a cancel by SaveAdvancedSearchCriteria.
        /// </summary>
        private readonly Interaction<string, string> _savePrompt = new Interaction<string, string>();
        public Interaction<string, string> SavePrompt => _savePrompt;

        /// <summary>
        /// Looked up from resources in the current culture on every read, so a culture change shows
        /// on the next read; the null-forgiving operator only silences the compiler and a missing
        /// key still gives null.
        /// </summary>
        public string Title => Core.Properties.Resources.ResourceManager.GetString("AdvancedSearch", TranslationSource.Instance.CurrentCulture)!;
        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        private HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        /// <summary>
        /// Raises change notification because LoadSelectedSavedAdvancedSearch replaces the whole
        /// group view model rather than editing it, and the view must rebind to the new instance.
        /// </summary>
        private NotificationEventAdvancedFilterGroupViewModel _parentFilterGroupVM;
        public NotificationEventAdvancedFilterGroupViewModel ParentFilterGroupVM
        {
            get => _parentFilterGroupVM;
            set => this.RaiseAndSetIfChanged(ref _parentFilterGroupVM, value);
        }

        public ReactiveCommand<Unit, IEnumerable<NotificationEvent>> SubmitSearch { get; set; }
        public ReactiveCommand<Unit, Unit> AddFilterGroup { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; private set; }

        /// <summary>
        /// Load advanced search rules
        /// </summary>
        /// <param name="screen">The current screen.</param>
        public NotificationEventAdvancedSearchViewModel(IScreen screen, INotificationEventProvider notificationEventProvider = null)
        {
            HostScreen = screen;
            // With no provider passed in, it is resolved from Splat's service locator.
            _notificationEventProvider = notificationEventProvider ?? Locator.Current.GetService<INotificationEventProvider>()!;

            //Create Parent Filter Group
            AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> parentFilterGroup = new AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>();
            // The root joins its sub-groups with Or, so with more groups a match on any one of
            // them satisfies the search.
            parentFilterGroup.LogicalOperator = LogicalOperatorType.Or;

            //Create Level 1 Filter Groups
            AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> level1FilterGroup = new AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>();
            // Only the property and rule are set here, with no value, so the default tree starts
            // as an unfilled TriggerSource-equals condition.
            AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string> stateFilter = new AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>();

            List<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>> Level1Filters = new List<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>>();
            stateFilter.SearchProperty = NotificationEventSearchableProperties.TriggerSource;
            stateFilter.SelectedRule = UsingRule.Equal;

            Level1Filters.Add(stateFilter);

            level1FilterGroup.Filters = new List<AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string>>(Level1Filters);

            //Add Child Filters to Parent Filter Group
            parentFilterGroup.SubFilterGroups = new List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>();
            parentFilterGroup.SubFilterGroups.Add(level1FilterGroup);

            //Load that top level filter group into a VM
            ParentFilterGroupVM = new NotificationEventAdvancedFilterGroupViewModel(parentFilterGroup);
            // Filters are hidden on the root, and hidden again in the load command so a loaded
            // search looks the same.
            ParentFilterGroupVM.ShowFilters = false;


            #region Submit Search Command

            // Sends the current root FilterGroup as it stands to the provider and emits whatever
            // list the provider returns.
            SubmitSearch = ReactiveCommand.CreateFromTask<IEnumerable<NotificationEvent>?>(async _ =>
            {
                return await _notificationEventProvider.GetNotificationEventsUsingFiltersAsync(ParentFilterGroupVM.FilterGroup);
            });

            // Subscribing ThrownExceptions routes failures to the log instead of ReactiveUI's
            // default exception handler.
            _ = SubmitSearch.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().FatalException("Error NotificationEvent Advanced Search Error", ex);
            });

            #endregion


            #region Save Advanced Search Criteria Command

            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask<IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>>(async _ =>
            {
                // The prompt is prefilled with the group's saved name when it has one, so a group
                // saved earlier as "Weekly" offers "Weekly" again; otherwise it starts empty.
                string searchName = "";
                List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>> allSavedFilters = new List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>();

                if (!string.IsNullOrWhiteSpace(ParentFilterGroupVM.FilterGroup.SavedFilterName))
                {
                    searchName = ParentFilterGroupVM.FilterGroup.SavedFilterName;
                }

                var searchPromptResult = await PromptForSearchSavedNameAsync(searchName);

                // A null answer means the user cancelled: nothing is saved and the provider's
                // current saved filters are returned instead, so subscribers still get a list.
                if (searchPromptResult is not null)
                {
                    // The name is written onto the group before saving so that the stored group
                    // carries it and a later save prefills it.
                    ParentFilterGroupVM.FilterGroup.SavedFilterName = searchPromptResult;

                    return await _notificationEventProvider.SaveAdvancedFilterAsync(ParentFilterGroupVM.FilterGroup);
                }
                else
                {
                    allSavedFilters = await _notificationEventProvider.GetSavedAdvancedSearchFiltersAsync();

                    return allSavedFilters;
                }
            });

            _ = SaveAdvancedSearchCriteria.Subscribe(result =>
            {
                this.Log().Debug("Finished saving event notification event advanced search criteria");
            });

            _ = SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error saving event notification event advanced search criteria", ex);
            });
            #endregion


            #region Load Saved Advanced Search Command

            LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create((AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> itemAsFilterGroup) =>
            {
                // Wraps the chosen saved group in a fresh view model; the previous root and its
                // edits are dropped.
                ParentFilterGroupVM = new NotificationEventAdvancedFilterGroupViewModel(itemAsFilterGroup);
                ParentFilterGroupVM.ShowFilters = false;

                return Unit.Default;
            });

            LoadSelectedSavedAdvancedSearch.Subscribe();
            #endregion


            #region Remove Saved Advanced Search Command

            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> itemAsFilterGroup) =>
            {
                // Only the provider's store is changed; the group currently loaded in
                // ParentFilterGroupVM stays as it is.
                await _notificationEventProvider.RemoveSavedAdvancedFilter(itemAsFilterGroup);

                return Unit.Default;
            });

            RemoveSavedAdvancedSearchCriteria.Subscribe();
            #endregion


        }

        /// <summary>
        /// Prompts the user for the name to save this search as.
        /// </summary>
        /// <returns>A non null string if the user wants to save, null otherwise</returns>
        public async Task<string?> PromptForSearchSavedNameAsync(string currentName = "")
        {
            // Awaits the view's handler; ReactiveUI's Interaction throws if no handler is
            // registered.
            string result = await _savePrompt.Handle(currentName);

            return result;
        }

        #region IScreen and IRoutableViewModel members
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment { get; } = "advancednotificationeventsearch";
        #endregion
    }
}
