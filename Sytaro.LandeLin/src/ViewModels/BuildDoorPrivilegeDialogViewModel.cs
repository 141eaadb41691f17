using DynamicData;
using DynamicData.Binding;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.Dialogs;
using ReactiveUI;
using Splat;
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Dialog that builds a door privilege: a door, its time schedule and the door options. It
    /// closes with the edited PrivilegeItem on OK, or with null on Cancel.
    /// </summary>
    public class BuildDoorPrivilegeDialogViewModel : CustomDialogViewModel<PrivilegeItem>, IRoutableViewModel, IEnableLogger
    {
        private readonly ReadOnlyObservableCollection<SimpleDoor> _doors;
        private readonly ReadOnlyObservableCollection<TimeSchedule> _timeSchedules;
        private string _title;
        private PrivilegeItem _currentDoorPrivilege;
        private readonly ObservableAsPropertyHelper<bool> _canBeLockdown;
        private readonly ObservableAsPropertyHelper<bool> _canBeFirstPersonIn;
        private readonly ObservableAsPropertyHelper<bool> _canBeToggle;
        private readonly ObservableAsPropertyHelper<bool> _canBePassThrough;

        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// Doors visible to the organization the dialog was opened for, by name.
        /// </summary>
        public ReadOnlyObservableCollection<SimpleDoor> Doors => _doors;

        public ReadOnlyObservableCollection<TimeSchedule> TimeSchedules => _timeSchedules;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public PrivilegeItem CurrentDoorPrivilege
        {
            get => _currentDoorPrivilege;
            set => this.RaiseAndSetIfChanged(ref _currentDoorPrivilege, value);
        }

        public bool CanBeLockdown => _canBeLockdown.Value;

        public bool CanBeFirstPersonIn => _canBeFirstPersonIn.Value;

        public bool CanBeToggle => _canBeToggle.Value;

        public bool CanBePassThrough => _canBePassThrough.Value;

        /// <summary>
        /// Also decides whether OK requires a time schedule.
        /// </summary>
        public bool ShowAllForm { get; set; }

        public BuildDoorPrivilegeDialogViewModel(
            Guid organizationFilterGuid,
            IScreen screen = null,
            PrivilegeItem doorPrivilege = null,
            IDoorProvider doorProvider = null,
            ITimeScheduleProvider timeScheduleProvider = null,
            bool showAllForm = true,
            string customTitle = "")
        {
            var doors = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            var timeSchedules = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            var masterOrgGuid = Locator.Current.GetService<IOrganizationProvider>().GetMasterOrgGuid();

            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            _currentDoorPrivilege = doorPrivilege ?? new PrivilegeItem { ItemType = Core.Enums.PrivilegeItemType.Door };

            // The master organization sees everything; another organization sees its own items and
            // the master's shared ones.
            doors.All.Connect()
                .Filter(x => organizationFilterGuid == masterOrgGuid || x.OrganizationGuid == organizationFilterGuid || (x.OrganizationGuid == masterOrgGuid && x.ShareWithChildrenOrgs))
                .Sort(SortExpressionComparer<SimpleDoor>.Ascending(t => t.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _doors)
                .DisposeMany()
                .Subscribe();

            timeSchedules.All.Connect()
                .Filter(x => organizationFilterGuid == masterOrgGuid || x.OrganizationGuid == organizationFilterGuid || (x.OrganizationGuid == masterOrgGuid && x.ShareWithChildrenOrgs))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _timeSchedules)
                .DisposeMany()
                .Subscribe();

            IObservable<bool> canOk = showAllForm
                ? this.WhenAnyValue(x => x.CurrentDoorPrivilege.TimeScheduleId, x => x.CurrentDoorPrivilege.ItemId, (ts, door) => ts > 0 && door > 0)
                : this.WhenAnyValue(x => x.CurrentDoorPrivilege.ItemId).Select(door => door > 0);

            _title = string.IsNullOrEmpty(customTitle) ? Resources.ResourceManager.GetString("PrivilegeItemTypeDoor", TranslationSource.Instance.CurrentCulture) : customTitle;
            ShowAllForm = showAllForm;

            OkCommand = ReactiveCommand.Create(() => Close(CurrentDoorPrivilege), canOk);
            CancelCommand = ReactiveCommand.Create(() => Close(null));

            // Lockdown excludes first-person-in, toggle and pass-through, in both directions.
            _canBeLockdown = this.WhenAnyValue(
                    x => x.CurrentDoorPrivilege.FirstPersonIn,
                    x => x.CurrentDoorPrivilege.Toggle,
                    x => x.CurrentDoorPrivilege.PassThrough,
                    (f, t, p) => !f && !t && !p)
                .ToProperty(this, x => x.CanBeLockdown);
            var notLockdown = this.WhenAnyValue(x => x.CurrentDoorPrivilege.Lockdown).Select(x => !x);
            _canBeFirstPersonIn = notLockdown.ToProperty(this, x => x.CanBeFirstPersonIn);
            _canBeToggle = notLockdown.ToProperty(this, x => x.CanBeToggle);
            _canBePassThrough = notLockdown.ToProperty(this, x => x.CanBePassThrough);
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "builddoorprivilegedialog";
    }
}
