/*
 * Exposes an audit log advanced search screen with a root filter group view model and free search
 * text. It has commands to submit a search, add a filter group, and save, remove or load saved
 * filter groups. A string prompt serves saving, and a header comes from IContainsHeader.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IAuditLogAdvancedSearchViewModel : IRoutableViewModel, IContainsHeader
    {
        AuditLogAdvancedFilterGroupViewModel ParentFilterGroupVM { get; }
        string SearchText { get; set; }
        /// <summary>
        /// Submitting yields ids, not audit log entries.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<int>> SubmitSearch { get; }
        ReactiveCommand<Unit, Unit> AddFilterGroup { get; }
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        /// <summary>
        /// A view must register a handler for this Interaction before it is raised, or ReactiveUI
        /// throws for the unhandled interaction.
        /// </summary>
        Interaction<string, string> SavePrompt { get; }
    }
}
