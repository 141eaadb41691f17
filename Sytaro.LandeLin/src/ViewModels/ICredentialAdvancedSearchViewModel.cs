/*
 * Exposes a credential advanced search screen with search text and a root credential filter group
 * view model. It has commands to submit, add a filter group, and save, remove or load saved filter
 * groups, plus a save prompt and a header.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ICredentialAdvancedSearchViewModel: IRoutableViewModel, IContainsHeader
    {
        string SearchText { get; set; }
        CredentialAdvancedFilterGroupViewModel ParentFilterGroupVM { get; }
        /// <summary>
        /// Unlike the audit log search, which yields ids, submitting yields whole CredentialDTO
        /// objects.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<CredentialDTO>> SubmitSearch { get; }
        ReactiveCommand<Unit, Unit> AddFilterGroup { get; }
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        /// <summary>
        /// A view must register a handler for this Interaction before it is raised, or ReactiveUI
        /// throws.
        /// </summary>
        Interaction<string, string> SavePrompt { get; }
    }
}
