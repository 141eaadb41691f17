/*
 * Builds the System Schedules settings page, a tabbed container whose only tab edits audit-pull
 * schedules. The constructor first sets the title and breadcrumbs, then stops early unless the
 * settings management module is enabled. Otherwise it creates the header and reads the read and
 * manage claims from the current principal. It then resolves the schedule provider and adds the
 * EditAuditLogPullSchedulesViewModel tab only when the read claim is present, handing the tab the
 * manage flag and the same provider.
 */
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    public class ManageSystemSchedulesViewModel : TabReactiveObject, IDisposableRoutableViewModel
    {
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;
        SystemScheduleProvider _systemScheduleProvider;

        /// <summary>
        /// Both flags default to false and stay false when the module check fails.
        /// </summary>
        private bool _hasManagementPermissions = false;
        private bool _hasReadPermissions = false;

        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get { return _tabItems; }
            set
            {
                this.RaiseAndSetIfChanged(ref _tabItems, value);
            }
        }

        public TabReactiveObject SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedItem, value);
            }
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public bool HasReadPermissions
        {
            get => _hasReadPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasReadPermissions, value);
        }

        public ManageSystemSchedulesViewModel(IScreen screen, SystemScheduleProvider systemScheduleProvider = null, int selectedTabIndex = 0)
        {
            _title = "System Schedules";
            var systemSchedulesLink = Core.Properties.Resources.Settings;
            Breadcrumbs = new List<string> { systemSchedulesLink, _title };

            var permissionService = Locator.Current.GetService<IPermissionService>();

            // When the module is disabled, the constructor returns here, leaving HostScreen,
            // Header, TabItems and SelectedItem null.
            if (!permissionService.CheckPermission(helper => helper.SettingsManagementModuleEnabled))
            {
                return;
            }

            HostScreen = screen;

            Header = new HeaderViewModel(screen)
            { 
                BackText = Core.Properties.Resources.Settings
            };

            // Manage and read are separate claims. A user with read but not manage gets the tab
            // with its SaveCommand disabled.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(
                SytaroClaimTypes.ModuleClaims.SettingsManagementModuleManage.Type);

            HasReadPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(
                SytaroClaimTypes.ModuleClaims.SettingsManagementModuleRead.Type);

            _systemScheduleProvider = systemScheduleProvider ?? Locator.Current.GetService<SystemScheduleProvider>();

            // Backing fields are set directly here, so no property-change notifications are raised
            // for the tab list or the selection during construction.
            _tabItems = new CustomObservableCollection<TabReactiveObject>();

            if (HasReadPermissions)
            {
                _tabItems.Add(new EditAuditLogPullSchedulesViewModel(screen, _systemScheduleProvider, HasManagementPermissions));

                // selectedTabIndex has to be 0, since exactly one tab is added above.
                _selectedItem = _tabItems[selectedTabIndex];
            }
        }

        /// <summary>
        /// Stays null when the module check fails, because the constructor returns before assigning
        /// it.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                return "managesystemschedules";
            }
        }

        public void Dispose()
        {
            System.Console.WriteLine("managesystemschedules VM Dispose");
            System.Console.WriteLine("ERROR::: NEED DISPOSE IMPLEMENTATION!");
            System.Console.WriteLine("ERROR::: NEED DISPOSE IMPLEMENTATION!");
            System.Console.WriteLine("ERROR::: NEED DISPOSE IMPLEMENTATION!");
        }
    }
}
