/*
 * Exposes a door advanced search screen with a root door filter group view model and search text.
 * It has commands to submit, add a filter group, and save, load or remove saved filter groups,
 * plus a save prompt and a header.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IDoorAdvancedSearchViewModel : IRoutableViewModel, IContainsHeader
    {
        DoorAdvancedFilterGroupViewModel ParentFilterGroupVM { get; }
        string SearchText { get; set; }
        /// <summary>
        /// Submitting yields SimpleDoor objects rather than ids or full Door objects.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<SimpleDoor>> SubmitSearch { get; }
        ReactiveCommand<Unit, Unit> AddFilterGroup { get; }
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        ReactiveCommand<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        Interaction<string, string> SavePrompt { get; }
    }
}
