/*
 * Holds one process-wide set of bindable permission flags for the signed-in operator. A static
 * constructor builds the single instance, whose constructor loads the flags from IdentityManager's
 * current principal. ResetCurrentPrincipal reloads them whenever another principal is passed in.
 * Each flag is a ReactiveObject property, so bindings and PropertyChanged observers on Instance
 * see changes as they happen. Callers such as PermissionService read the flags through Instance;
 * no claim is checked at read time, so the flags reflect only the last principal loaded.
 */
using Sytaro.Security;
using ReactiveUI;
using System.Linq;
using System.Security.Claims;

namespace Sytaro.LandeLin.Identity
{

    /// <summary>
    /// Sealed with a private constructor, so Instance is the only object of this type.
    /// </summary>
    public sealed class PrincipalModulePermissionHelper : ReactiveObject
    {

        #region Private Fields

        /// <summary>
        /// Set once by the static constructor; readonly stops any later assignment.
        /// </summary>
        static readonly PrincipalModulePermissionHelper instance;

        /// <summary>
        /// An explicit static constructor makes the type initialize on first use of Instance or
        /// another static member, not earlier, so the first principal is read at that moment. If
        /// IdentityManager throws there, the type fails to initialize and every later access throws
        /// TypeInitializationException.
        /// </summary>
        static PrincipalModulePermissionHelper()
        {
            instance = new PrincipalModulePermissionHelper();
        }

        /// <summary>
        /// Backing fields for the flags; every one starts false and reads false until a setter
        /// assigns it.
        /// </summary>
        private bool _doorModuleEnabled = false;
        private bool _userModuleEnabled = false;
        private bool _calendarModuleEnabled = false;
        private bool _timeScheduleModuleEnabled = false;
        private bool _accessProfileModuleEnabled = false;
        private bool _controllerModuleEnabled = false;
        private bool _operatorModuleEnabled = false;
        private bool _mobileProgrammingDeviceModuleEnabled = false;
        private bool _settingsManagementModuleEnabled = false;
        private bool _systemAdministrationModuleEnabled = false;
        private bool _logManagementModuleEnabled = false;
        private bool _credentialModuleEnabled = false;
        private bool _lockdownEnabled = false;
        private bool _lockdownCancelEnabled = false;
        private bool _doorToggleEnabled = false;
        private bool _doorQuickUnlockEnabled = false;
        private bool _doorGetLockInfoEnabled = false;
        private bool _doorRemoteLockConfigureEnabled = false;
        private bool _batchRemoteCommandsEnabled = false;
        private bool _remoteDoorManagementEnabled = false;
        private bool _remoteUserManagementEnabled = false;
        private bool _remoteLogViewerEnabled = false;
        private bool _resetReaderCommsEnabled = false;

        #endregion

        /// <summary>
        /// Loads the flags from whatever principal IdentityManager holds when the type is first
        /// used; after that, the flags change only through ResetCurrentPrincipal or the setters.
        /// </summary>
        PrincipalModulePermissionHelper()
        {
            ResetCurrentPrincipal(IdentityManager.Instance.CurrentPrincipal);
        }

        /// <summary>
        /// Returns the same object on every call, so bindings made to it stay valid across
        /// ResetCurrentPrincipal calls, which update it in place.
        /// </summary>
        public static PrincipalModulePermissionHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Recomputes each claim-backed flag from the given principal. Every assignment goes
        /// through the property setter, so only flags whose value actually changes raise
        /// notifications. Example: switching from a principal holding DoorModuleRead and
        /// ToggleAllow to one holding only DoorModuleRead raises one notification, for
        /// DoorToggleEnabled; calling again with the same principal raises none.
        /// </summary>
        public void ResetCurrentPrincipal(ClaimsPrincipal currentPrincipal)
        {
            var count = currentPrincipal?.Claims?.Count() ?? 0;

            var name = currentPrincipal?.Identity?.Name ?? "null";

            // Module flags: each follows the type of its matching ModuleClaims entry.
            DoorModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleRead.Type);
            UserModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.UserModuleRead.Type);
            CalendarModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CalendarModuleRead.Type);
            TimeScheduleModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.TimeScheduleModuleRead.Type);
            AccessProfileModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.AccessProfileModuleRead.Type);
            ControllerModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.ControllerModuleRead.Type);
            OperatorModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OperatorModuleRead.Type);
            MobileProgrammingDeviceModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.MobileProgrammingDeviceModuleRead.Type);
            SettingsManagementModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.SettingsManagementModuleRead.Type);
            // The names differ here: this flag follows LogModuleRead, and the next follows the
            // SystemAdministratorManage claim rather than a read claim.
            LogManagementModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.LogModuleRead.Type);
            SystemAdministrationModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.SystemAdministratorManage.Type);
            // The credential flag follows CredentialCardModuleRead.
            CredentialModuleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CredentialCardModuleRead.Type);
            // Command flags: each follows a CommandActionClaims allow type rather than a module
            // claim.
            LockdownEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.LockdownAllow.Type);
            LockdownCancelEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.CancelLockdownAllow.Type);
            DoorToggleEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.ToggleAllow.Type);
            DoorQuickUnlockEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.QuickUnlockAllow.Type);
            // DoorGetLockInfoEnabled follows DoorRemoteLockInfoAllow.
            DoorGetLockInfoEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.DoorRemoteLockInfoAllow.Type);
            DoorRemoteLockConfigureEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.DoorRemoteLockConfigureAllow.Type);
            BatchRemoteCommandsEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.BatchRemoteCommandsAllow.Type);
            ResetReaderCommsEnabled = currentPrincipal.HasClaim(SytaroClaimTypes.CommandActionClaims.ResetReaderCommsAllow.Type);
        }

        /// <summary>
        /// Every flag property has the same shape: the getter returns the backing field, and the
        /// setter uses RaiseAndSetIfChanged, which compares old and new values and raises
        /// PropertyChanging and PropertyChanged only when they differ.
        /// </summary>
        public bool DoorModuleEnabled
        {
            get { return _doorModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _doorModuleEnabled, value); }
        }

        public bool UserModuleEnabled
        {
            get { return _userModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _userModuleEnabled, value); }
        }

        public bool CalendarModuleEnabled
        {
            get { return _calendarModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _calendarModuleEnabled, value); }
        }

        public bool TimeScheduleModuleEnabled
        {
            get { return _timeScheduleModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _timeScheduleModuleEnabled, value); }
        }

        public bool AccessProfileModuleEnabled
        {
            get { return _accessProfileModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _accessProfileModuleEnabled, value); }
        }

        public bool ControllerModuleEnabled
        {
            get { return _controllerModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _controllerModuleEnabled, value); }
        }

        public bool OperatorModuleEnabled
        {
            get { return _operatorModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _operatorModuleEnabled, value); }
        }

        public bool MobileProgrammingDeviceModuleEnabled
        {
            get { return _mobileProgrammingDeviceModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _mobileProgrammingDeviceModuleEnabled, value); }
        }

        public bool SettingsManagementModuleEnabled
        {
            get { return _settingsManagementModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _settingsManagementModuleEnabled, value); }
        }

        public bool SystemAdministrationModuleEnabled
        {
            get { return _systemAdministrationModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _systemAdministrationModuleEnabled, value); }
        }

        public bool LogManagementModuleEnabled
        {
            get { return _logManagementModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _logManagementModuleEnabled, value); }
        }

        public bool CredentialModuleEnabled
        {
            get { return _credentialModuleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _credentialModuleEnabled, value); }
        }

        /// <summary>
        /// Lockdown and lockdown cancel come from separate claim types, so either can be true
        /// without the other.
        /// </summary>
        public bool LockdownEnabled
        {
            get { return _lockdownEnabled; }
            set { this.RaiseAndSetIfChanged(ref _lockdownEnabled, value); }
        }

        public bool LockdownCancelEnabled
        {
            get { return _lockdownCancelEnabled; }
            set { this.RaiseAndSetIfChanged(ref _lockdownCancelEnabled, value); }
        }

        /// <summary>
        /// The door command flags are assigned apart from DoorModuleEnabled, so a command flag can
        /// be true while the door module flag is false.
        /// </summary>
        public bool DoorToggleEnabled
        {
            get { return _doorToggleEnabled; }
            set { this.RaiseAndSetIfChanged(ref _doorToggleEnabled, value); }
        }

        public bool DoorQuickUnlockEnabled
        {
            get { return _doorQuickUnlockEnabled; }
            set { this.RaiseAndSetIfChanged(ref _doorQuickUnlockEnabled, value); }
        }

        public bool DoorGetLockInfoEnabled
        {
            get { return _doorGetLockInfoEnabled; }
            set { this.RaiseAndSetIfChanged(ref _doorGetLockInfoEnabled, value); }
        }

        public bool DoorRemoteLockConfigureEnabled
        {
            get { return _doorRemoteLockConfigureEnabled; }
            set { this.RaiseAndSetIfChanged(ref _doorRemoteLockConfigureEnabled, value); }
        }

        public bool BatchRemoteCommandsEnabled
        {
            get { return _batchRemoteCommandsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _batchRemoteCommandsEnabled, value); }
        }

        /// <summary>
        /// This flag and the next two have no assignment in ResetCurrentPrincipal, so only their
        /// setters change them; the setters still raise change notifications.
        /// </summary>
        public bool RemoteDoorManagementEnabled
        {
            get { return _remoteDoorManagementEnabled; }
            set { this.RaiseAndSetIfChanged(ref _remoteDoorManagementEnabled, value); }
        }

        public bool RemoteUserManagementEnabled
        {
            get { return _remoteUserManagementEnabled; }
            set { this.RaiseAndSetIfChanged(ref _remoteUserManagementEnabled, value); }
        }

        public bool RemoteLogViewerEnabled
        {
            get { return _remoteLogViewerEnabled; }
            set { this.RaiseAndSetIfChanged(ref _remoteLogViewerEnabled, value); }
        }

        /// <summary>
        /// The last claim-backed flag, loaded from ResetReaderCommsAllow.
        /// </summary>
        public bool ResetReaderCommsEnabled
        {
            get { return _resetReaderCommsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _resetReaderCommsEnabled, value); }
        }

    }

}
