/*
 * Backs an advanced door search screen in a ReactiveUI app. It keeps one root filter group view
 * model, which starts as an Or group holding a single group with one Name-contains-empty filter,
 * and every command reads or replaces that root. SubmitSearch sends the root's FilterGroup to the
 * door provider. SaveAdvancedSearchCriteria asks the view for a name through SavePrompt, then
 * either saves the group or only re-fetches the saved list. LoadSelectedSavedAdvancedSearch swaps
 * in a saved group, and RemoveSavedAdvancedSearchCriteria deletes one through the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class DoorAdvancedSearchViewModel : ReactiveObject, IDoorAdvancedSearchViewModel
    {
        IDoorProvider _doorProvider;
        /// <summary>
        /// The view answers this with the name the user chose, or null to cancel. In ReactiveUI,
        /// calling Handle with no registered handler throws UnhandledInteractionException, so the
        /// view must register one before saving runs.
        /// </summary>
        readonly Interaction<string, string> _savePrompt;

        HeaderViewModel _header;

        string _searchText;

        /// <summary>
        /// Loading a saved search replaces this object rather than editing it, so bindings must
        /// follow the ParentFilterGroupVM change notification and not keep the old instance.
        /// </summary>
        DoorAdvancedFilterGroupViewModel _parentFilterGroupVM;

        ReactiveCommand<Unit, IEnumerable<SimpleDoor>> _submitSearch;

        public Interaction<string, string> SavePrompt => _savePrompt;

        public string Title => "Advanced Search";

        /// <summary>
        /// A new single-item list is built on every read.
        /// </summary>
        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public DoorAdvancedFilterGroupViewModel ParentFilterGroupVM
        {
            get => _parentFilterGroupVM;
            set { this.RaiseAndSetIfChanged(ref _parentFilterGroupVM, value); }
        }

        public ReactiveCommand<Unit, IEnumerable<SimpleDoor>> SubmitSearch
        {
            get => _submitSearch;
            set { this.RaiseAndSetIfChanged(ref _submitSearch, value); }
        }

        public ReactiveCommand<Unit, Unit> AddFilterGroup { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; private set; }

        public ReactiveCommand<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }

        public ReactiveCommand<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; private set; }


        public DoorAdvancedSearchViewModel(IScreen screen, IDoorProvider doorProvider = null)
        {
            HostScreen = screen;

            // If no provider has been passed (usually by design-mode method), grab it from teh service locator
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();

            // construct a base filtergroup to initilaise the fieldgroup list with
            var defaultFilterGroup = new AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>
            {
                LogicalOperator = LogicalOperatorType.Or,

                SubFilterGroups = new List<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>>
                {
                    new AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>
                    {
                        // The nested group holds one filter, so a fresh screen always has a row to
                        // edit; its empty SearchValue is what the user starts from.
                        Filters = new List<AdvancedFilter<DoorSearchableProperties, UsingRule, string>>
                        {
                            new AdvancedFilter<DoorSearchableProperties, UsingRule, string>
                            {
                                SearchProperty = DoorSearchableProperties.Name,
                                SelectedRule = UsingRule.Contains,
                                SearchValue = ""
                            }
                        }
                    }
                }
            };

            // wire for popup in balloon window
            _savePrompt = new Interaction<string, string>();

            ParentFilterGroupVM = new DoorAdvancedFilterGroupViewModel(defaultFilterGroup);
            // The same setting is applied after a load, so the root is set up the same way
            // whichever group it wraps.
            ParentFilterGroupVM.ShowFilters = false;

            // ParentFilterGroupVM is read when the command runs, not when it is created, so the
            // search uses whichever group is loaded at that moment.
            SubmitSearch = ReactiveCommand.CreateFromTask<IEnumerable<SimpleDoor>>(async x =>
            {
                // Get result from service.
                return await _doorProvider.GetDoorsUsingFiltersAsync(ParentFilterGroupVM.FilterGroup);
            });

            // Provider failures are logged here instead of reaching ReactiveUI's default exception
            // handler, which rethrows when a command's ThrownExceptions has no subscriber.
            SubmitSearch
                .ThrownExceptions
                .Subscribe((ex) => this.Log().FatalException("Door Advanced Search Error", ex));

            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async _ =>
            {
                // Setup empty filtername to pass into to prompt view model
                var filterName = "";

                // If iteal has a value, pass it into prompt view model
                if (!string.IsNullOrWhiteSpace(ParentFilterGroupVM.FilterGroup.SavedFilterName))
                {
                    // A whitespace-only name such as "  " fails the check above, so the prompt
                    // receives "" instead.
                    filterName = ParentFilterGroupVM.FilterGroup.SavedFilterName;
                }

                // Get user input as to what to call the saved search criteria
                var saveName = await PromptForSearchSavedNameAsync(filterName);

                // If user has saved, return all saved advanced search criteria
                if (saveName != null)
                {
                    // Add filer name to FilterGroup object
                    ParentFilterGroupVM.FilterGroup.SavedFilterName = saveName;

                    // Save iteam selected in service, then return complete list of saved advanced filters
                    return await _doorProvider.SaveAdvancedDoorFilterAsync(ParentFilterGroupVM.FilterGroup);

                }
                else
                {
                    // If user has not saved, return all saved advanced search criteria
                    return await _doorProvider.GetSavedAdvancedDoorFiltersAsync();

                }


            });

            // Runs once per completed execution, whichever branch was taken; the returned list is
            // not used here.
            SaveAdvancedSearchCriteria
                .Subscribe(result =>
                {
                    this.Log().Debug("Finished saving door advanced search criteria");
                });

            // Errors from the prompt or from either provider call end up here and are logged at
            // error level.
            SaveAdvancedSearchCriteria
                .ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Error saving door advanced search criteria", ex));



            // Takes the chosen saved group as the command parameter and wraps it in a new view
            // model. This raises a property change, so the screen rebuilds from the saved
            // criteria.
            LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit>(itemAsFilterGroup =>
            {
                this.ParentFilterGroupVM = new DoorAdvancedFilterGroupViewModel(itemAsFilterGroup);

                ParentFilterGroupVM.ShowFilters = false;

                return Unit.Default;
            });

            // Only awaits the provider's removal; the saved list exposed by the save command is
            // not refreshed here.
            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit>(async itemAsFilterGroup =>
            {
                await _doorProvider.RemoveSavedAdvancedUserFilter(itemAsFilterGroup);

                return Unit.Default;
            });

        }

        /// <summary>
        /// Awaiting the interaction's observable yields the handler's output. For example, passing
        /// "Fire exits" lets the view prefill that name, and a null result tells the save command
        /// to skip saving.
        /// </summary>
        public async Task<string> PromptForSearchSavedNameAsync(string currentName = "")
        {
            return await _savePrompt.Handle(currentName);
        }

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Segment used by ReactiveUI routing for this view model on HostScreen.
        /// </summary>
        public string UrlPathSegment => "advanceddoorsearch";
    }
}
