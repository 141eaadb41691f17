/*
 * Declares what an advanced search over mobile credentials offers its view: free text, a root
 * filter group view model, and commands to add filter groups, submit the search, and save, load or
 * remove stored criteria. SavePrompt lets the implementation send the view a string and get a
 * string back.
 */
using System.Collections.Generic;
using Splat;
using System.Reactive.Disposables;
using ReactiveUI;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using System.Reactive.Linq;
using System.Reactive;
using Sytaro.LandeLin.Views;
using Sytaro.LandeLin.Support;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using DynamicData;
using System.Reactive.Threading.Tasks;
using Newtonsoft.Json;
using Serilog;
using System.ComponentModel.Design;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IMobileCredentialAdvancedSearchViewModel : IRoutableViewModel, IContainsHeader
    {
        string SearchText { get; set; }
        CredentialAdvancedFilterGroupViewModel ParentFilterGroupVM { get; }

        /// <summary>
        /// The search emits CredentialDTO results rather than full entities.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<CredentialDTO>> SubmitSearch { get; }
        ReactiveCommand<Unit, Unit> AddFilterGroup { get; }
        /// <summary>
        /// This command emits a sequence of filter groups, not just one.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        /// <summary>
        /// This command takes a single stored filter group, the same type that
        /// RemoveSavedAdvancedSearchCriteria takes.
        /// </summary>
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        Interaction<string, string> SavePrompt { get; }        
    }
}
