using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// All notification events, newest first: filtered by the search text, loaded a page at a
    /// time, narrowed by an advanced search (whose criteria can be saved), and with the details of
    /// the assistance button press behind a selected event.
    /// </summary>
    public class ManageNotificationEventsViewModel : DisposableReactiveObject, IManageNotificationEventsViewModel, IDisposableRoutableViewModel
    {
        private readonly INotificationEventProvider _notificationEventProvider;
        private readonly SelectionController<NotificationEvent> _selectionController = new SelectionController<NotificationEvent>();
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        private readonly ReadOnlyObservableCollection<NotificationEvent> _notificationEvents;
        private readonly ObservableAsPropertyHelper<bool> _hasMore;
        private HeaderViewModel _header;
        private string _searchText;
        private NotificationEvent _selectedNotificationEvent;
        private bool _showAdvancedSearch;
        private CustomObservableCollection<int> _advancedSearchResults = new CustomObservableCollection<int>();
        private AssistanceActionNotification _selectedAssistanceAction;
        private readonly NotificationEventDetailsViewModel _details = new NotificationEventDetailsViewModel();

        public ManageNotificationEventsViewModel(IScreen screen, INotificationEventProvider notificationEventProvider = null, string navigationSource = "Notifications")
        {
            HostScreen = screen;
            _notificationEventProvider = notificationEventProvider ?? Locator.Current.GetService<INotificationEventProvider>();

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = Resources.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture) ?? navigationSource
            };

            AdvancedSearchVM = new NotificationEventAdvancedSearchViewModel(screen, _notificationEventProvider);

            // An empty search shows every event; otherwise the notification's name, its message or
            // its recipients must contain the text, ignoring case.
            var filter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<NotificationEvent, bool>(e => string.IsNullOrWhiteSpace(text)
                    || new[] { e.NotificationName, e.NotificationMessage, e.Recipients }.Any(x => x != null && x.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)));

            _notificationEventProvider.All.Connect()
                .Filter(filter)
                .Sort(SortExpressionComparer<NotificationEvent>.Descending(x => x.GenerationDateTime))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _notificationEvents, 25)
                .Subscribe()
                .DisposeWith(Disposables);

            _hasMore = this.WhenAnyValue(x => x._notificationEventProvider.HasMoreNotificationEvents)
                .ToProperty(this, x => x.HasMore);

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _notificationEventProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading notification events", ex));

            LoadMore = ReactiveCommand.CreateFromTask(() => _notificationEventProvider.GetMoreNotificationEventsAsync(), this.WhenAnyValue(x => x.HasMore));
            LoadMore.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading more notification events", ex));

            // The selected event is shown in the details panel.
            EditLogCommand = ReactiveCommand.Create(() => { _details.SelectedEvent = SelectedNotificationEvent; });
            this.WhenAnyValue(x => x.SelectedNotificationEvent)
                .Subscribe(e =>
                {
                    _details.SelectedEvent = e;
                    _details.ShowSelectPrompt = e == null;
                    _details.Details = null;
                })
                .DisposeWith(Disposables);

            LoadAssistanceActionDetailsCommand = ReactiveCommand.CreateFromTask<NotificationEvent, AssistanceActionNotification>(async notificationEvent =>
            {
                _details.ShowLoadingMessage = true;
                try
                {
                    return await _notificationEventProvider.GetAssistanceActionDetailsAsync(notificationEvent);
                }
                finally
                {
                    _details.ShowLoadingMessage = false;
                }
            });
            LoadAssistanceActionDetailsCommand.Subscribe(details =>
            {
                SelectedAssistanceAction = details;
                _details.Details = details;
            });
            LoadAssistanceActionDetailsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the assistance action details", ex));

            #region Advanced search

            SavedAdvancedSearchCriteriaList = new CustomObservableCollection<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>();

            ViewAdvancedSearch = ReactiveCommand.Create(() => { ShowAdvancedSearch = true; });

            // Closing the search brings the latest events back.
            CloseAdvancedSearch = ReactiveCommand.Create(() =>
            {
                ShowAdvancedSearch = false;
                AdvancedSearchResults.Clear();
                _notificationEventProvider.ClearFilterResults();
            });
            CloseAdvancedSearch.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error closing the advanced search", ex));

            SubmitAdvancedSearch = ReactiveCommand.CreateFromObservable(() => AdvancedSearchVM.SubmitSearch.Execute());
            SubmitAdvancedSearch.Where(x => x != null).Subscribe(results =>
            {
                var events = results.ToList();
                AdvancedSearchResults = new CustomObservableCollection<int>(events.Select(x => x.NotificationEventId));
                _notificationEventProvider.SetFilterResults(events);
            });
            SubmitAdvancedSearch.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error with the notification event advanced search", ex));

            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromObservable(() => AdvancedSearchVM.SaveAdvancedSearchCriteria.Execute());
            SaveAdvancedSearchCriteria.Where(x => x != null).Subscribe(SetSavedCriteria);
            SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving the advanced search", ex));

            LoadSelectedSavedAdvancedSearch = ReactiveCommand.CreateFromObservable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit>(item =>
            {
                ShowAdvancedSearch = true;
                return AdvancedSearchVM.LoadSelectedSavedAdvancedSearch.Execute(item)
                    .SelectMany(_ => SubmitAdvancedSearch.Execute().Select(__ => Unit.Default));
            });

            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromObservable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit>(item =>
            {
                SavedAdvancedSearchCriteriaList.Remove(item);
                return AdvancedSearchVM.RemoveSavedAdvancedSearchCriteria.Execute(item);
            });

            _notificationEventProvider.GetSavedAdvancedSearchFiltersAsync()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(SetSavedCriteria, ex => this.Log().ErrorException("Error loading the saved advanced searches", ex))
                .DisposeWith(Disposables);

            #endregion
        }

        public string Title => Resources.ResourceManager.GetString("NotificationsNotificationEvents", TranslationSource.Instance.CurrentCulture);

        public string ExportTitle => "Notification_Events";

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public IAttachedSelector Selector => _selectionController;

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public ReadOnlyObservableCollection<NotificationEvent> NotificationEvents => _notificationEvents;

        public NotificationEvent SelectedNotificationEvent
        {
            get => _selectedNotificationEvent;
            set => this.RaiseAndSetIfChanged(ref _selectedNotificationEvent, value);
        }

        public bool HasMore => _hasMore.Value;

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }

        public ReactiveCommand<Unit, Unit> EditLogCommand { get; }

        public bool ShowAdvancedSearch
        {
            get => _showAdvancedSearch;
            set => this.RaiseAndSetIfChanged(ref _showAdvancedSearch, value);
        }

        /// <summary>
        /// The ids of the events the last advanced search found.
        /// </summary>
        public CustomObservableCollection<int> AdvancedSearchResults
        {
            get => _advancedSearchResults;
            set => this.RaiseAndSetIfChanged(ref _advancedSearchResults, value);
        }

        public CustomObservableCollection<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }

        public INotificationEventAdvancedSearchViewModel AdvancedSearchVM { get; }

        public ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }

        public ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }

        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }

        public ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }

        public ReactiveCommand<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }

        public ReactiveCommand<Unit, IEnumerable<NotificationEvent>> SubmitAdvancedSearch { get; }

        public ReactiveCommand<Unit, Unit> LoadMore { get; }

        public AssistanceActionNotification SelectedAssistanceAction
        {
            get => _selectedAssistanceAction;
            set => this.RaiseAndSetIfChanged(ref _selectedAssistanceAction, value);
        }

        public ReactiveCommand<NotificationEvent, AssistanceActionNotification> LoadAssistanceActionDetailsCommand { get; }

        public INotificationEventDetailsViewModel NotificationEventDetailsViewModel => _details;

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "managenotificationevents";

        private void SetSavedCriteria(IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>> criteria)
        {
            SavedAdvancedSearchCriteriaList.Clear();
            foreach (var item in criteria)
            {
                SavedAdvancedSearchCriteriaList.Add(item);
            }
        }
    }
}
