/*
 * Backs an advanced audit-log search screen by holding a root filter-group view model and running
 * searches and saved-filter operations through an audit-log provider. The constructor builds a
 * default root group and wires the commands, each of which reads ParentFilterGroupVM when it
 * executes. Saving asks the view for a name through the SavePrompt interaction, so a handler must
 * be registered on SavePrompt before SaveAdvancedSearchCriteria runs, or ReactiveUI fails the
 * interaction. Loading a saved search replaces the whole root view model rather than editing the
 * current one.
 */
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using Sytaro.LandeLin.Providers;
using System;
using System.Reactive.Concurrency;
using Sytaro.Core.Enums;
using Sytaro.Client.Entities;
using Sytaro.Core.Properties;
using Sytaro.Core.Localization;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.LandeLin.ViewModels
{
    public class AuditLogAdvancedSearchViewModel : ReactiveObject, IAuditLogAdvancedSearchViewModel
    {
        /// <summary>
        /// Comes from the constructor argument or, when that is null, from the Splat locator; every
        /// command reaches the provider through this field.
        /// </summary>
        private IAuditLogProvider _auditLogProvider;
        /// <summary>
        /// The input is the name to prefill and the output is the name the user chose; a null
        /// answer is treated as a cancel by the save command.
        /// </summary>
        private readonly Interaction<string, string> _savePrompt;
        public Interaction<string, string> SavePrompt => _savePrompt;

        public string Title
        {
            // The string is looked up on each read with the current culture, so a re-read after a
            // language change returns the new translation.
            get { return Resources.ResourceManager.GetString("AdvancedSearch", TranslationSource.Instance.CurrentCulture); }
        }

        public IEnumerable<string> Breadcrumbs
        {
            // A new one-item list is built on each read.
            get { return new List<string>{ Title }; }
        }

        private HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set { this.RaiseAndSetIfChanged(ref _searchText, value); }
        }

        private AuditLogAdvancedFilterGroupViewModel _parentFilterGroupVM;
        public AuditLogAdvancedFilterGroupViewModel ParentFilterGroupVM
        {
            get { return _parentFilterGroupVM; }
            // Change notification matters here because LoadSelectedSavedAdvancedSearch replaces
            // the object, and bound views must pick up the new instance.
            set { this.RaiseAndSetIfChanged(ref _parentFilterGroupVM, value); }
        }

        public ReactiveCommand<Unit, IEnumerable<int>> SubmitSearch { get; set; }
        public ReactiveCommand<Unit,Unit> AddFilterGroup { get; private set; }

        /// <summary>
        /// Returns list of saved AdvancedSearchFilterGroups
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria {get; private set;}

        public AuditLogAdvancedSearchViewModel(IScreen screen, IAuditLogProvider auditLogProvider = null)
        {
            HostScreen = screen;
            _savePrompt = new Interaction<string, string>();
            _auditLogProvider = auditLogProvider ?? Locator.Current.GetService<IAuditLogProvider>();

            // The default query is an Or group with one sub-group holding a single filter,
            // EventCode Contains, with no value yet.
            ParentFilterGroupVM = new AuditLogAdvancedFilterGroupViewModel(
                new AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>
                {
                    LogicalOperator = LogicalOperatorType.Or,
                    SubFilterGroups = new List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>
                    {
                        new AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule,string>
                        {
                            Filters = new List<AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>>
                            {
                                new AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>
                                {
                                    SearchProperty = AuditLogSearchableProperties.EventCode,
                                    SelectedRule = UsingRule.Contains
                                }
                            }
                        }
                    }
                });
            // The same setting is applied at 136, so a loaded search looks like the default one.
            ParentFilterGroupVM.ShowFilters = false;

            SubmitSearch = ReactiveCommand.CreateFromTask(async _ =>
            {
                // The group is read at execution time, so a search after a load uses the loaded
                // group; the result is a sequence of integers from the provider.
                return await _auditLogProvider.GetAuditLogsByIdUsingFiltersAsync(ParentFilterGroupVM.FilterGroup);
            });

            // Failures of the task surface here instead of in the command's result stream, and are
            // only logged.
            SubmitSearch.ThrownExceptions.Subscribe(ex =>
            {
                LogHost.Default.Fatal(ex, "Error Log Advanced Search Error");
            });

            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async _ =>
            {
                // The prompt starts empty unless the current group already has a non-blank saved
                // name, so whitespace-only names count as no name.
                string savedCriteriaName = "";
                if (!string.IsNullOrWhiteSpace(ParentFilterGroupVM.FilterGroup.SavedFilterName))
                {
                    savedCriteriaName = ParentFilterGroupVM.FilterGroup.SavedFilterName;
                }

                // Awaits the view's answer through SavePrompt.
                var savedName = await PromptForSearchSavedNameAsync(savedCriteriaName);

                // A null answer saves nothing and leaves the group's name unchanged.
                if(savedName != null)
                {
                    // The name is stored on the group before saving, so the saved copy carries it
                    // and a later save prefills it.
                    ParentFilterGroupVM.FilterGroup.SavedFilterName = savedName;
                    return await _auditLogProvider.SaveAdvancedFilterAsync(ParentFilterGroupVM.FilterGroup);
                }

                // After a cancel the command still returns the provider's current saved-filter
                // list, so subscribers get a list either way.
                return await _auditLogProvider.GetSavedAdvancedSearchFiltersAsync();
            });

            SaveAdvancedSearchCriteria.Subscribe(result =>
            {
                LogHost.Default.Debug("Finished saving event log advanced search criteria");
            });

            SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex =>
            {
                LogHost.Default.Error(ex, "Error saving event log advanced search criteria");
            });

            LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create(
                (AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> itemAsFilterGroup) =>
                {
                    // A fresh view model wraps the chosen group, which the constructor at 66 does
                    // not copy here; later edits act on that group object.
                    ParentFilterGroupVM = new AuditLogAdvancedFilterGroupViewModel(itemAsFilterGroup);
                    ParentFilterGroupVM.ShowFilters = false;

                    return Unit.Default;
                });

            LoadSelectedSavedAdvancedSearch.Subscribe();

            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> itemAsFilterGroup) =>
                {
                    // Nothing on this view model changes after the removal; callers wanting an
                    // updated list must fetch it again.
                    await _auditLogProvider.RemoveSavedAdvancedFilter(itemAsFilterGroup);
                    return Unit.Default;
                }
            );

            RemoveSavedAdvancedSearchCriteria.Subscribe();
        }

        public async Task<string> PromptForSearchSavedNameAsync(string currentName = "")
        {
            // Handle completes with the output that the registered handler sets for this
            // interaction.
            return await _savePrompt.Handle(currentName);
        }

        #region IRoutableViewModel

        public IScreen HostScreen { get; protected set; }

        #endregion

        #region IRoutableViewModel

        public string UrlPathSegment
        {
            // A constant segment identifies this view model to the router.
            get { return "advancedauditlogsearch"; }
        }
        #endregion
    }
}
