/*
 * Defines the contract for a notification event log: a searchable list with more pages, a single
 * selected event with its details view model, and an advanced search with saved criteria.
 * Selecting an event can load its assistance action details through
 * LoadAssistanceActionDetailsCommand, whose result matches SelectedAssistanceAction. Unlike most
 * screens here, it is not declared disposable.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using Sytaro.Core.Common;
    using Sytaro.Client.Entities;
    using Sytaro.Core.Enums.AdvancedFilter;
    using ReactiveUI;
    using System.Reactive;

    /// <summary>
    /// Interface for NotificationEventsView.
    /// </summary>
    public interface IManageNotificationEventsViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        string ExportTitle { get; }
        IEnumerable<string> Breadcrumbs { get; }
        Interaction<string, bool> ConfirmRemove { get; }

        IAttachedSelector Selector { get; }
        string SearchText { get; set; }
        ReadOnlyObservableCollection<NotificationEvent> NotificationEvents { get; }
        /// <summary>
        /// A single selected event, not a collection, so this screen offers no multi-select.
        /// </summary>
        NotificationEvent SelectedNotificationEvent { get; set; }

        /// <summary>
        /// Tells the view whether LoadMore can fetch another page.
        /// </summary>
        bool HasMore { get; }

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> EditLogCommand { get; }

        bool ShowAdvancedSearch { get; set; }
        CustomObservableCollection<int> AdvancedSearchResults { get; set; }
        CustomObservableCollection<AdvancedFilterGroup<
            NotificationEventSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }
        INotificationEventAdvancedSearchViewModel AdvancedSearchVM { get; }
        ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<
            NotificationEventSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }

        /// <summary>
        /// Unlike the other screens, the advanced search here yields NotificationEvent objects and
        /// not integer identifiers.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<NotificationEvent>> SubmitAdvancedSearch { get; }

        ReactiveCommand<Unit, Unit> LoadMore { get; }

        AssistanceActionNotification SelectedAssistanceAction { get; set; }
        /// <summary>
        /// Takes the event to inspect and yields its AssistanceActionNotification, which matches
        /// the type of SelectedAssistanceAction.
        /// </summary>
        ReactiveCommand<NotificationEvent, AssistanceActionNotification> LoadAssistanceActionDetailsCommand { get; }

        INotificationEventDetailsViewModel NotificationEventDetailsViewModel { get; }
    }
}
