/*
 * Declares what an advanced user search offers its view: free text, a root filter group view
 * model, and commands to add filter groups, submit the search, and save, load or remove stored
 * criteria. SavePrompt lets the implementation send the view a string and get a string back.
 */
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData;
using Newtonsoft.Json;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;
using NodaTime.Extensions;
using UserEntity = Sytaro.Client.Entities.User;
using System.Windows;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IUserAdvancedSearchViewModel : IRoutableViewModel, IContainsHeader
    {
        UserAdvancedFilterGroupViewModel ParentFilterGroupVM { get; }
        string SearchText { get; set; }
        /// <summary>
        /// The search emits integers rather than user entities, the same element type as
        /// AdvancedSearchResults on the user list.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<int>> SubmitSearch { get; }
        ReactiveCommand<Unit, Unit> AddFilterGroup { get; }

        /// <summary>
        /// This command emits a sequence of filter groups, not just one.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        Interaction<string, string> SavePrompt { get; }
    }
}
