using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Time schedules screen: the schedules sorted by name and filtered by the search text, each
    /// as a TimeScheduleViewModel (which edits it in the schedule dialog), a form that creates a
    /// schedule from a name, and removal after confirmation.
    /// </summary>
    public class ManageTimeSchedulesViewModel : DisposableReactiveObject, IManageTimeSchedulesViewModel, IActivatableViewModel
    {
        private readonly ITimeScheduleProvider _timeScheduleProvider;
        private readonly IOrganizationProvider _organizationProvider;
        private readonly IClientStateProvider _clientStateProvider;
        private readonly ICustomDialogManager _dialogManager;
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        private readonly ReadOnlyObservableCollection<TimeScheduleViewModel> _timeSchedules;
        private HeaderViewModel _header;
        private string _newTimeScheduleName;
        private bool _isNewFormVisible;
        private string _searchText;
        private bool _hasManagementPermissions;

        public ManageTimeSchedulesViewModel(IScreen screen, ShellViewModel shell = null, ITimeScheduleProvider timeScheduleProvider = null, ICustomDialogManager dialogManager = null, string navigationSource = "Access")
        {
            // When the time schedule module is disabled the constructor stops here, as on the
            // calendar screen.
            var permissionService = Locator.Current.GetService<IPermissionService>();
            if (!permissionService.CheckPermission(helper => helper.TimeScheduleModuleEnabled))
                return;

            HostScreen = screen;
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.TimeScheduleModuleManage.Type);
            EnableOrganizations = _clientStateProvider.EnableOrganizations;

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = navigationSource
            };

            // An empty search shows every schedule; otherwise the name must contain the text,
            // ignoring case.
            var filter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<TimeSchedule, bool>(t => string.IsNullOrWhiteSpace(text)
                    || (t.Name ?? "").IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));

            _timeScheduleProvider.All.Connect()
                .Filter(filter)
                .Sort(SortExpressionComparer<TimeSchedule>.Ascending(t => t.Name ?? ""))
                .Transform(t => new TimeScheduleViewModel(t, HasManagementPermissions, EnableOrganizations, _timeScheduleProvider, _dialogManager))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _timeSchedules)
                .Subscribe()
                .DisposeWith(Disposables);

            ReloadTimeSchedules = ReactiveCommand.CreateFromTask(() => _timeScheduleProvider.RefreshAsync());
            ReloadTimeSchedules.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading time schedules", ex));

            ToggleNewTimeScheduleForm = ReactiveCommand.Create(() => { IsNewFormVisible = !IsNewFormVisible; });

            // A schedule needs a name. It is created in the operator's default organization, as the
            // schedule dialog creates one, and its intervals are then set in that dialog.
            var canCreate = this.WhenAnyValue(x => x.NewTimeScheduleName, x => x.HasManagementPermissions,
                (name, hasPerm) => hasPerm && !string.IsNullOrWhiteSpace(name));
            CreateNewTimeSchedule = ReactiveCommand.CreateFromTask(async () =>
            {
                var timeSchedule = new TimeSchedule
                {
                    Name = NewTimeScheduleName.Trim(),
                    OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid()
                };
                return await _timeScheduleProvider.UpdateTimeScheduleAsync(timeSchedule);
            }, canCreate);
            CreateNewTimeSchedule.Where(x => x != null).Subscribe(_ =>
            {
                NewTimeScheduleName = null;
                IsNewFormVisible = false;
            });
            CreateNewTimeSchedule.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error creating a time schedule", ex));

            RemoveTimeSchedule = ReactiveCommand.CreateFromTask<TimeScheduleViewModel, string>(RemoveTimeScheduleWithConfirmAsync,
                this.WhenAnyValue(x => x.HasManagementPermissions));
            RemoveTimeSchedule.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a time schedule", ex));

            // The schedules are loaded each time the screen is shown.
            this.WhenActivated((CompositeDisposable d) =>
            {
                ReloadTimeSchedules.Execute().Subscribe().DisposeWith(d);
            });
        }

        public string Title => Core.Properties.Resources.ResourceManager.GetString("TimeSchedules", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public ReadOnlyObservableCollection<TimeScheduleViewModel> TimeSchedules => _timeSchedules;

        public ReactiveCommand<Unit, Unit> ReloadTimeSchedules { get; }

        public ReactiveCommand<Unit, Unit> ToggleNewTimeScheduleForm { get; }

        public ReactiveCommand<Unit, TimeSchedule> CreateNewTimeSchedule { get; }

        public ReactiveCommand<TimeScheduleViewModel, string> RemoveTimeSchedule { get; }

        public string NewTimeScheduleName
        {
            get => _newTimeScheduleName;
            set => this.RaiseAndSetIfChanged(ref _newTimeScheduleName, value);
        }

        public bool IsNewFormVisible
        {
            get => _isNewFormVisible;
            set => this.RaiseAndSetIfChanged(ref _isNewFormVisible, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool EnableOrganizations { get; }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "managetimeschedules";

        ViewModelActivator IActivatableViewModel.Activator { get; } = new ViewModelActivator();

        /// <summary>
        /// Returns the schedule's name when it was removed, otherwise String.Empty.
        /// </summary>
        public async Task<string> RemoveTimeScheduleWithConfirmAsync(TimeScheduleViewModel timeScheduleVM)
        {
            var name = timeScheduleVM.TimeSchedule.Name;
            if (!await _confirmRemove.Handle(name))
                return string.Empty;

            await _timeScheduleProvider.RemoveTimeScheduleAsync(timeScheduleVM.TimeSchedule.TimeScheduleId);
            return name;
        }
    }
}
