/*
 * Declares what an advanced search over notification events offers its view: free text, a root
 * filter group view model, and commands to add filter groups, submit the search, and save, load or
 * remove stored criteria. SavePrompt lets the implementation send the view a string and get a
 * string back.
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
using System.Windows;
using Sytaro.LandeLin.Views;
using DynamicData.Binding;
using Serilog;

namespace Sytaro.LandeLin.ViewModels
{
    public interface INotificationEventAdvancedSearchViewModel : IRoutableViewModel, IContainsHeader
    {
        NotificationEventAdvancedFilterGroupViewModel ParentFilterGroupVM { get; }
        string SearchText { get; set; }
        /// <summary>
        /// This search emits NotificationEvent entities directly, whereas the credential search
        /// emits DTOs and the user search emits integers.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<NotificationEvent>> SubmitSearch { get; }
        ReactiveCommand<Unit, Unit> AddFilterGroup { get; }

        /// <summary>
        /// This command emits a sequence of filter groups, not just one.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        /// <summary>
        /// Unlike the yes/no interactions in other screens, both the input and the output here are
        /// strings.
        /// </summary>
        Interaction<string, string> SavePrompt { get; }
    }
}
