/*
 * Defines the fixed catalogue of permission claims and the rules for which claims a granted claim
 * implies. Five helpers build each claim type by interpolating a path kind (resource, module,
 * command action, command client or mpd) with segment strings from the nested constant classes.
 * Each nested claim class holds shared static Claim instances plus lists that gather them.
 * ClaimDependencies pairs base claims with implied claims. It expands a claim by matching its Type
 * against AllDependentClaims and recursing depth first, and can stamp organisation guids on each
 * result. All state is static and set by field initialisers, so declaration order within each
 * class decides whether the gathering lists hold claims or nulls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Sytaro.Security
{
    /// <summary>
    /// Builds and holds every permission claim the system knows. A claim type is a path under
    /// Namespace, and its value is "active" for actions and rights or "enabled" for command
    /// clients.
    /// </summary>
    public static class SytaroClaimTypes
    {
        /// <summary>
        /// Value carried by every action and right claim. Checks that compare values as well as
        /// types depend on this exact string.
        /// </summary>
        private const string Active = "active";

        /// <summary>
        /// Value carried only by the command-client claims (PC and mobile), never by the action
        /// claims.
        /// </summary>
        private const string Enabled = "enabled";

        /// <summary>
        /// Prefix of every claim type built here. Changing it renames every claim, so claims stored
        /// or issued under the old prefix would no longer match.
        /// </summary>
        public const string Namespace = "http://sytaro.com";

        public static string ResourceActionClaimType(string resource, string action)
        {
            return $"{Namespace}/resource/{resource}/{action}";
        }

        public static string ModuleActionClaimType(string resource, string action)
        {
            return $"{Namespace}/module/{resource}/{action}";
        }

        public static string CommandClientClaimType(string resource, string client)
        {
            return $"{Namespace}/commandactionclient/{resource}/{client}";
        }

        public static string CommandActionClaimType(string resource, string action)
        {
            return $"{Namespace}/commandaction/{resource}/{action}";
        }

        public static string MpdClaimType(string resource, string action)
        {
            return $"{Namespace}/mpd/{resource}/{action}";
        }

        /// <summary>
        /// Door command claims, all under Module.Doors. The two client claims carry "enabled"; the
        /// rest carry "active".
        /// </summary>
        public static class CommandActionClaims
        {
            /// <summary>
            /// These are public, mutable static fields, and one Claim instance is shared by every
            /// reader. Reassigning a field changes it for all callers. Lists built before the
            /// reassignment keep the old instance.
            /// </summary>
            public static Claim ClientPcEnable = new Claim(CommandClientClaimType(Module.Doors, CommandClient.Pc), Enabled);
            /// <summary>
            /// No dependency entry uses either client claim as its base, so expanding
            /// ClientPcEnable or ClientMobileEnable returns an empty list.
            /// </summary>
            public static Claim ClientMobileEnable = new Claim(CommandClientClaimType(Module.Doors, CommandClient.Mobile), Enabled);
            /// <summary>
            /// Its type ends in "/commandaction/doors/unlock". UnlockCommandActionDependencies
            /// matches it and expands it to DoorsRead, ControllersRead and DoorsUnlock.
            /// </summary>
            public static Claim QuickUnlockAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.Unlock), Active);
            /// <summary>
            /// ToggleAllow, LockdownAllow, CancelLockdownAllow and ResetReaderCommsAllow each have
            /// a dependency entry with the same shape as unlock: two read claims plus the matching
            /// door resource command, 3 claims in all.
            /// </summary>
            public static Claim ToggleAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.Toggle), Active);
            public static Claim LockdownAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.Lockdown), Active);
            public static Claim CancelLockdownAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.CancelLockdown), Active);
            public static Claim ResetReaderCommsAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.ResetReaderComms), Active);
            /// <summary>
            /// DoorRemoteLockInfoAllow, DoorRemoteLockConfigureAllow and BatchRemoteCommandsAllow
            /// are not the base of any dependency entry, so expanding them yields nothing. Code
            /// that needs them must check for these claims directly.
            /// </summary>
            public static Claim DoorRemoteLockInfoAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.LockInfo), Active);
            public static Claim DoorRemoteLockConfigureAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.LockConfigure), Active);
            public static Claim BatchRemoteCommandsAllow = new Claim(CommandActionClaimType(Module.Doors, CommandAction.BatchRemoteCommands), Active);

            /// <summary>
            /// Static fields are initialised in textual order. This list must stay below the claims
            /// it names, or it would hold nulls.
            /// </summary>
            public static IEnumerable<Claim> AllCommandActionClaims = new List<Claim>()
            {
                ClientPcEnable,
                ClientMobileEnable,
                QuickUnlockAllow,
                ToggleAllow,
                LockdownAllow,
                CancelLockdownAllow,
                ResetReaderCommsAllow,
                DoorRemoteLockInfoAllow,
                DoorRemoteLockConfigureAllow,
                BatchRemoteCommandsAllow
            };
        }

        /// <summary>
        /// Rights for the mobile programming device, one "manage" action per module.
        /// </summary>
        public static class MpdClaims
        {
            public static Claim ManageUsers = new Claim(MpdClaimType(Module.Users,
                Action.Manage), Active);
            public static Claim ManageDoors = new Claim(MpdClaimType(Module.Doors,
                Action.Manage), Active);
            public static Claim ManageLogs = new Claim(MpdClaimType(Module.Logs,
                Action.Manage), Active);
            public static Claim ManageControllers = new Claim(MpdClaimType(Module.Controllers,
                Action.Manage), Active);

            /// <summary>
            /// Must stay declared after the four claims above, for the same initialisation-order
            /// reason.
            /// </summary>
            public static IEnumerable<Claim> AllMpdClaims = new List<Claim>()
            {
                ManageUsers,
                ManageDoors,
                ManageLogs,
                ManageControllers
            };
        }

        /// <summary>
        /// Per-resource action claims. These are what the dependency expansion ultimately yields.
        /// </summary>
        public static class ResourceClaims
        {
            /// <summary>
            /// Every resource claim carries Active. The dependency lists refer to these same
            /// objects, but the expansion methods copy their type and value into new claims.
            /// AllClaims, by contrast, hands out the shared instances themselves.
            /// </summary>
            public static Claim AccessProfilesRead = new Claim(ResourceActionClaimType(Resource.AccessProfiles,
                Action.Read), Active);
            public static Claim AccessProfilesCreate = new Claim(ResourceActionClaimType(Resource.AccessProfiles,
                Action.Create), Active);
            public static Claim AccessProfilesUpdate = new Claim(ResourceActionClaimType(Resource.AccessProfiles,
                Action.Update), Active);
            public static Claim AccessProfilesDelete = new Claim(ResourceActionClaimType(Resource.AccessProfiles,
                Action.Delete), Active);

            /// <summary>
            /// Beacons has only read and update claims. BeaconsRead comes from
            /// ControllerModuleRead, and BeaconsUpdate from ControllerModuleManage.
            /// </summary>
            public static Claim BeaconsRead = new Claim(ResourceActionClaimType(Resource.Beacons,
                Action.Read), Active);
            public static Claim BeaconsUpdate = new Claim(ResourceActionClaimType(Resource.Beacons,
                Action.Update), Active);

            public static Claim CalendarsRead = new Claim(ResourceActionClaimType(Resource.Calendars,
                Action.Read), Active);
            public static Claim CalendarsCreate = new Claim(ResourceActionClaimType(Resource.Calendars,
                Action.Create), Active);
            public static Claim CalendarsUpdate = new Claim(ResourceActionClaimType(Resource.Calendars,
                Action.Update), Active);
            public static Claim CalendarsDelete = new Claim(ResourceActionClaimType(Resource.Calendars,
                Action.Delete), Active);

            public static Claim ControllersRead = new Claim(ResourceActionClaimType(Resource.Controllers,
                Action.Read), Active);
            public static Claim ControllersCreate = new Claim(ResourceActionClaimType(Resource.Controllers,
                Action.Create), Active);
            public static Claim ControllersUpdate = new Claim(ResourceActionClaimType(Resource.Controllers,
                Action.Update), Active);
            public static Claim ControllersDelete = new Claim(ResourceActionClaimType(Resource.Controllers,
                Action.Delete), Active);

            public static Claim ControllerFirmwareRead = new Claim(ResourceActionClaimType(Resource.ControllerFirmware,
                Action.Read), Active);
            public static Claim ControllerFirmwareCreate = new Claim(ResourceActionClaimType(Resource.ControllerFirmware,
                Action.Create), Active);
            public static Claim ControllerFirmwareUpdate = new Claim(ResourceActionClaimType(Resource.ControllerFirmware,
                Action.Update), Active);
            public static Claim ControllerFirmwareDelete = new Claim(ResourceActionClaimType(Resource.ControllerFirmware,
                Action.Delete), Active);

            public static Claim CredentialsRead = new Claim(ResourceActionClaimType(Resource.Credentials,
                Action.Read), Active);
            public static Claim CredentialsCreate = new Claim(ResourceActionClaimType(Resource.Credentials,
                Action.Create), Active);
            public static Claim CredentialsUpdate = new Claim(ResourceActionClaimType(Resource.Credentials,
                Action.Update), Active);
            public static Claim CredentialsDelete = new Claim(ResourceActionClaimType(Resource.Credentials,
                Action.Delete), Active);

            /// <summary>
            /// DoorsRead is listed by the door, access profile, controller and log read entries and
            /// by every command-action entry. Expansions of different base claims therefore overlap
            /// on it. Because results are not deduplicated, a caller that merges several expansions
            /// sees it more than once.
            /// </summary>
            public static Claim DoorsRead = new Claim(ResourceActionClaimType(Resource.Doors,
                Action.Read), Active);
            public static Claim DoorsCreate = new Claim(ResourceActionClaimType(Resource.Doors,
                Action.Create), Active);
            public static Claim DoorsUpdate = new Claim(ResourceActionClaimType(Resource.Doors,
                Action.Update), Active);
            public static Claim DoorsDelete = new Claim(ResourceActionClaimType(Resource.Doors,
                Action.Delete), Active);
            /// <summary>
            /// Door commands as resource actions. They share their action strings with
            /// CommandActionClaims but use the "resource" path, so they are separate claim types.
            /// The command-action dependencies grant these.
            /// </summary>
            public static Claim DoorsUnlock = new Claim(ResourceActionClaimType(Resource.Doors,
                CommandAction.Unlock), Active);
            /// <summary>
            /// Toggle, lockdown, cancel-lockdown and reset-reader-comms follow the same pattern as
            /// DoorsUnlock. Each is granted both by DoorModuleManageDependencies and by its own
            /// command-action entry, so either route gives the same resource claim type.
            /// </summary>
            public static Claim DoorsToggle = new Claim(ResourceActionClaimType(Resource.Doors,
                CommandAction.Toggle), Active);
            public static Claim DoorsLockdown = new Claim(ResourceActionClaimType(Resource.Doors,
                CommandAction.Lockdown), Active);
            public static Claim DoorsCancelLockdown = new Claim(ResourceActionClaimType(Resource.Doors,
                CommandAction.CancelLockdown), Active);
            public static Claim DoorsResetReaderComms = new Claim(ResourceActionClaimType(Resource.Doors,
                CommandAction.ResetReaderComms), Active);

            /// <summary>
            /// DoorGroups has no module claim of its own. DoorModuleRead grants the read claim, and
            /// DoorModuleManage grants the three write claims.
            /// </summary>
            public static Claim DoorGroupsRead = new Claim(ResourceActionClaimType(Resource.DoorGroups,
                Action.Read), Active);
            public static Claim DoorGroupsCreate = new Claim(ResourceActionClaimType(Resource.DoorGroups,
                Action.Create), Active);
            public static Claim DoorGroupsUpdate = new Claim(ResourceActionClaimType(Resource.DoorGroups,
                Action.Update), Active);
            public static Claim DoorGroupsDelete = new Claim(ResourceActionClaimType(Resource.DoorGroups,
                Action.Delete), Active);

            /// <summary>
            /// UserGroups claims are reached only through the user module entries: the read claim
            /// from UserModuleRead, and create, update and delete from UserModuleManage.
            /// </summary>
            public static Claim UserGroupsRead = new Claim(ResourceActionClaimType(Resource.UserGroups,
                Action.Read), Active);
            public static Claim UserGroupsCreate = new Claim(ResourceActionClaimType(Resource.UserGroups,
                Action.Create), Active);
            public static Claim UserGroupsUpdate = new Claim(ResourceActionClaimType(Resource.UserGroups,
                Action.Update), Active);
            public static Claim UserGroupsDelete = new Claim(ResourceActionClaimType(Resource.UserGroups,
                Action.Delete), Active);

            /// <summary>
            /// LogsCreate appears in 11 of the manage entries, while LogsDelete comes only from
            /// LogModuleManageDependencies. LogsRead also reaches settings management manage
            /// directly.
            /// </summary>
            public static Claim LogsRead = new Claim(ResourceActionClaimType(Resource.Logs,
                Action.Read), Active);
            public static Claim LogsCreate = new Claim(ResourceActionClaimType(Resource.Logs,
                Action.Create), Active);
            public static Claim LogsUpdate = new Claim(ResourceActionClaimType(Resource.Logs,
                Action.Update), Active);
            public static Claim LogsDelete = new Claim(ResourceActionClaimType(Resource.Logs,
                Action.Delete), Active);

            /// <summary>
            /// These are the resource-path claims for mobile programming devices, granted by the
            /// MobileProgrammingDeviceModule entries. They are distinct from MpdClaims, whose types
            /// use the "mpd" path.
            /// </summary>
            public static Claim MobileProgrammingDevicesRead = new Claim(ResourceActionClaimType(Resource.MobileProgrammingDevices,
                Action.Read), Active);
            public static Claim MobileProgrammingDevicesCreate = new Claim(ResourceActionClaimType(Resource.MobileProgrammingDevices,
                Action.Create), Active);
            public static Claim MobileProgrammingDevicesUpdate = new Claim(ResourceActionClaimType(Resource.MobileProgrammingDevices,
                Action.Update), Active);
            public static Claim MobileProgrammingDevicesDelete = new Claim(ResourceActionClaimType(Resource.MobileProgrammingDevices,
                Action.Delete), Active);

            /// <summary>
            /// OperatorsRead is granted by OperatorModuleRead and also by both mobile programming
            /// device entries.
            /// </summary>
            public static Claim OperatorsRead = new Claim(ResourceActionClaimType(Resource.Operators,
                Action.Read), Active);
            public static Claim OperatorsCreate = new Claim(ResourceActionClaimType(Resource.Operators,
                Action.Create), Active);
            public static Claim OperatorsUpdate = new Claim(ResourceActionClaimType(Resource.Operators,
                Action.Update), Active);
            public static Claim OperatorsDelete = new Claim(ResourceActionClaimType(Resource.Operators,
                Action.Delete), Active);
            /// <summary>
            /// Uses OperatorAction rather than Action, giving
            /// ".../resource/operators/changepassword".
            /// </summary>
            public static Claim OperatorsChangePassword = new Claim(ResourceActionClaimType(Resource.Operators,
                OperatorAction.ChangePassword), Active);

            /// <summary>
            /// Built from Resource.OperatorRoles, which has no Module counterpart. Read comes from
            /// OperatorModuleRead, and the writes come from OperatorModuleManage.
            /// </summary>
            public static Claim OperatorRolesRead = new Claim(ResourceActionClaimType(Resource.OperatorRoles,
                Action.Read), Active);
            public static Claim OperatorRolesCreate = new Claim(ResourceActionClaimType(Resource.OperatorRoles,
                Action.Create), Active);
            public static Claim OperatorRolesUpdate = new Claim(ResourceActionClaimType(Resource.OperatorRoles,
                Action.Update), Active);
            public static Claim OperatorRolesDelete = new Claim(ResourceActionClaimType(Resource.OperatorRoles,
                Action.Delete), Active);

            /// <summary>
            /// Reporting has a read claim only. ReportingModuleReadDependencies maps
            /// ReportingModuleRead to it one to one.
            /// </summary>
            public static Claim ReportingRead = new Claim(ResourceActionClaimType(Resource.Reporting,
                Action.Read), Active);

            /// <summary>
            /// All four settings management resource claims are reached only through the settings
            /// management module entries. Read comes via SettingsManagementModuleRead.
            /// </summary>
            public static Claim SettingsManagementRead = new Claim(ResourceActionClaimType(Resource.SettingsManagement,
                Action.Read), Active);
            public static Claim SettingsManagementCreate = new Claim(ResourceActionClaimType(Resource.SettingsManagement,
                Action.Create), Active);
            public static Claim SettingsManagementUpdate = new Claim(ResourceActionClaimType(Resource.SettingsManagement,
                Action.Update), Active);
            public static Claim SettingsManagementDelete = new Claim(ResourceActionClaimType(Resource.SettingsManagement,
                Action.Delete), Active);

            /// <summary>
            /// TimeSchedulesRead is also pulled in by the door and access profile read entries.
            /// Create, update and delete come only from TimeScheduleModuleManage.
            /// </summary>
            public static Claim TimeSchedulesRead = new Claim(ResourceActionClaimType(Resource.TimeSchedules,
                Action.Read), Active);
            public static Claim TimeSchedulesCreate = new Claim(ResourceActionClaimType(Resource.TimeSchedules,
                Action.Create), Active);
            public static Claim TimeSchedulesUpdate = new Claim(ResourceActionClaimType(Resource.TimeSchedules,
                Action.Update), Active);
            public static Claim TimeSchedulesDelete = new Claim(ResourceActionClaimType(Resource.TimeSchedules,
                Action.Delete), Active);

            /// <summary>
            /// UsersRead is implied by the door, user, log, credential and credential card read
            /// entries. Create, update and delete come only from UserModuleManage.
            /// </summary>
            public static Claim UsersRead = new Claim(ResourceActionClaimType(Resource.Users,
                Action.Read), Active);
            public static Claim UsersCreate = new Claim(ResourceActionClaimType(Resource.Users,
                Action.Create), Active);
            public static Claim UsersUpdate = new Claim(ResourceActionClaimType(Resource.Users,
                Action.Update), Active);
            public static Claim UsersDelete = new Claim(ResourceActionClaimType(Resource.Users,
                Action.Delete), Active);

            /// <summary>
            /// OrganizationsRead is implied by seven of the module read entries. Create, update and
            /// delete come only from OrganizationModuleManageDependencies.
            /// </summary>
            public static Claim OrganizationsRead = new Claim(ResourceActionClaimType(Resource.Organizations,
                Action.Read), Active);
            public static Claim OrganizationsCreate = new Claim(ResourceActionClaimType(Resource.Organizations,
                Action.Create), Active);
            public static Claim OrganizationsUpdate = new Claim(ResourceActionClaimType(Resource.Organizations,
                Action.Update), Active);
            public static Claim OrganizationsDelete = new Claim(ResourceActionClaimType(Resource.Organizations,
                Action.Delete), Active);

            public static Claim OperatorRoleVO = new Claim(ResourceActionClaimType("operatorrolevo",
                "read"), Active);

            /// <summary>
            /// Must stay below every claim it lists. Order within the list follows grouping only,
            /// and nothing here relies on it.
            /// </summary>
            public static IEnumerable<Claim> AllClaims = new List<Claim>()
            {
                AccessProfilesRead,
                AccessProfilesCreate,
                AccessProfilesUpdate,
                AccessProfilesDelete,

                BeaconsRead,
                BeaconsUpdate,

                CalendarsRead,
                CalendarsCreate,
                CalendarsUpdate,
                CalendarsDelete,

                ControllersRead,
                ControllersCreate,
                ControllersUpdate,
                ControllersDelete,

                ControllerFirmwareRead,
                ControllerFirmwareCreate,
                ControllerFirmwareUpdate,
                ControllerFirmwareDelete,

                CredentialsRead,
                CredentialsCreate,
                CredentialsUpdate,
                CredentialsDelete,

                DoorsRead,
                DoorsCreate,
                DoorsUpdate,
                DoorsDelete,

                DoorGroupsRead,
                DoorGroupsCreate,
                DoorGroupsUpdate,
                DoorGroupsDelete,

                DoorsUnlock,
                DoorsToggle,
                DoorsLockdown,
                DoorsCancelLockdown,
                DoorsResetReaderComms,

                LogsRead,
                LogsCreate,
                LogsUpdate,
                LogsDelete,

                MobileProgrammingDevicesRead,
                MobileProgrammingDevicesCreate,
                MobileProgrammingDevicesUpdate,
                MobileProgrammingDevicesDelete,

                OperatorsRead,
                OperatorsCreate,
                OperatorsUpdate,
                OperatorsDelete,
                OperatorsChangePassword,

                ReportingRead,

                SettingsManagementRead,
                SettingsManagementCreate,
                SettingsManagementUpdate,
                SettingsManagementDelete,

                TimeSchedulesRead,
                TimeSchedulesCreate,
                TimeSchedulesUpdate,
                TimeSchedulesDelete,

                UsersRead,
                UsersCreate,
                UsersUpdate,
                UsersDelete,

                UserGroupsRead,
                UserGroupsCreate,
                UserGroupsUpdate,
                UserGroupsDelete,

                OrganizationsRead,
                OrganizationsCreate,
                OrganizationsUpdate,
                OrganizationsDelete,

            };
        }

        /// <summary>
        /// Module-level read and manage rights. These, and the command-action claims, are the base
        /// claims that ClaimDependencies expands into resource claims.
        /// </summary>
        public static class ModuleClaims
        {
            public static Claim DoorModuleRead = new Claim(ModuleActionClaimType(Module.Doors,
                Action.Read), Active);
            public static Claim DoorModuleManage = new Claim(ModuleActionClaimType(Module.Doors,
                Action.Manage), Active);

            public static Claim UserModuleRead = new Claim(ModuleActionClaimType(Module.Users,
                Action.Read), Active);
            public static Claim UserModuleManage = new Claim(ModuleActionClaimType(Module.Users,
                Action.Manage), Active);

            /// <summary>
            /// OrganizationModuleRead is not the base of any dependency entry, so expanding it
            /// yields nothing. OrganizationModuleManage gets OrganizationsRead only from its own
            /// direct list, which gives 5 claims in all.
            /// </summary>
            public static Claim OrganizationModuleRead = new Claim(ModuleActionClaimType(Module.Organizations,
                Action.Read), Active);
            public static Claim OrganizationModuleManage = new Claim(ModuleActionClaimType(Module.Organizations,
                Action.Manage), Active);

            public static Claim CredentialCardModuleRead = new Claim(ModuleActionClaimType(Module.CredentialCard,
                Action.Read), Active);
            public static Claim CredentialCardModuleManage = new Claim(ModuleActionClaimType(Module.CredentialCard,
                Action.Manage), Active);

            public static Claim AccessProfileModuleRead = new Claim(ModuleActionClaimType(Module.AccessProfiles,
                Action.Read), Active);
            public static Claim AccessProfileModuleManage = new Claim(ModuleActionClaimType(Module.AccessProfiles,
                Action.Manage), Active);

            public static Claim CalendarModuleRead = new Claim(ModuleActionClaimType(Module.Calendars,
                Action.Read), Active);
            public static Claim CalendarModuleManage = new Claim(ModuleActionClaimType(Module.Calendars,
                Action.Manage), Active);

            public static Claim TimeScheduleModuleRead = new Claim(ModuleActionClaimType(Module.TimeSchedules,
                Action.Read), Active);
            public static Claim TimeScheduleModuleManage = new Claim(ModuleActionClaimType(Module.TimeSchedules,
                Action.Manage), Active);

            public static Claim ControllerModuleRead = new Claim(ModuleActionClaimType(Module.Controllers,
                Action.Read), Active);
            public static Claim ControllerModuleManage = new Claim(ModuleActionClaimType(Module.Controllers,
                Action.Manage), Active);

            /// <summary>
            /// These use the "module" path with Module.MobileProgrammingDevices. They are therefore
            /// unrelated to the MpdClaims, which use the "mpd" path.
            /// </summary>
            public static Claim MobileProgrammingDeviceModuleRead = new Claim(ModuleActionClaimType(Module.MobileProgrammingDevices,
                Action.Read), Active);
            public static Claim MobileProgrammingDeviceModuleManage = new Claim(ModuleActionClaimType(Module.MobileProgrammingDevices,
                Action.Manage), Active);

            public static Claim LogModuleRead = new Claim(ModuleActionClaimType(Module.Logs,
                Action.Read), Active);
            public static Claim LogModuleManage = new Claim(ModuleActionClaimType(Module.Logs,
                Action.Manage), Active);

            public static Claim CredentialModuleRead = new Claim(ModuleActionClaimType(Module.Credentials,
                Action.Read), Active);
            public static Claim CredentialModuleManage = new Claim(ModuleActionClaimType(Module.Credentials,
                Action.Manage), Active);

            public static Claim OperatorModuleRead = new Claim(ModuleActionClaimType(Module.Operators,
                Action.Read), Active);
            public static Claim OperatorModuleManage = new Claim(ModuleActionClaimType(Module.Operators,
                Action.Manage), Active);

            /// <summary>
            /// Reporting has no manage claim. This read claim expands to the single claim
            /// ResourceClaims.ReportingRead.
            /// </summary>
            public static Claim ReportingModuleRead = new Claim(ModuleActionClaimType(Module.Reporting,
                Action.Read), Active);

            public static Claim SettingsManagementModuleRead = new Claim(ModuleActionClaimType(Module.SettingsManagement,
                Action.Read), Active);
            public static Claim SettingsManagementModuleManage = new Claim(ModuleActionClaimType(Module.SettingsManagement,
                Action.Manage), Active);

            /// <summary>
            /// Has no read counterpart and is not the base of any dependency entry, so
            /// GetDependantClaims returns an empty list for it.
            /// </summary>
            public static Claim SystemAdministratorManage = new Claim(ModuleActionClaimType(Module.SystemAdministrator,
                Action.Manage), Active);

            /// <summary>
            /// Must stay declared after the claims it lists. Besides manage rights it also contains
            /// ReportingModuleRead and SystemAdministratorManage.
            /// </summary>
            public static IEnumerable<Claim> AllModuleManageClaims = new List<Claim>()
            {
                DoorModuleManage,
                UserModuleManage,
                CredentialCardModuleManage,
                AccessProfileModuleManage,
                CalendarModuleManage,
                TimeScheduleModuleManage,
                ControllerModuleManage,
                MobileProgrammingDeviceModuleManage,
                LogModuleManage,
                OperatorModuleManage,
                SettingsManagementModuleManage,
                CredentialModuleManage,
                OrganizationModuleManage,
                ReportingModuleRead,
                SystemAdministratorManage
            };

            /// <summary>
            /// Must stay declared after the claims it lists. Membership is by reference to the
            /// shared Claim instances.
            /// </summary>
            public static IEnumerable<Claim> AllModuleReadClaims = new List<Claim>()
            {
                DoorModuleRead,
                UserModuleRead,
                OrganizationModuleRead,
                CredentialModuleRead,
                AccessProfileModuleRead,
                CalendarModuleRead,
                TimeScheduleModuleRead,
                ControllerModuleRead,
                MobileProgrammingDeviceModuleRead,
                LogModuleRead,
                CredentialModuleRead,
                OperatorModuleRead,
                ReportingModuleRead,
                SettingsManagementModuleRead
            };
        }

        /// <summary>
        /// Maps a granted base claim to the claims it implies. Entries are matched by claim Type
        /// only; the value is never compared.
        /// </summary>
        public static class ClaimDependencies
        {
            /// <summary>
            /// Like GetDependantClaims, but tags each implied claim with the organisation guids
            /// taken from baseClaim. Example: DoorModuleManage with guids {A, B} yields 24 claims,
            /// each tagged {A, B}. That is 13 direct claims plus the 11 implied by DoorModuleRead,
            /// which is among those 13.
            /// </summary>
            public static IEnumerable<Claim> GetDependantClaimsForOrganization(Claim baseClaim)
            {
                // Gathers the expansion in depth-first order: each direct dependent is followed by
                // that dependent's own expansion.
                var result = new List<Claim>();
                // Lazy query. It is enumerated once by Count() and again by foreach, so
                // AllDependentClaims is scanned twice. If two entries share a base type, their
                // lists are concatenated.
                var dependantClaims = AllDependentClaims.Where(x => x.BaseClaim.Type == baseClaim.Type)
                    .SelectMany(x => x.DependentClaims);

                if (dependantClaims == null) return new List<Claim>();

                // When no entry matches, the loop is skipped and the empty result list is
                // returned. This happens, for example, for SystemAdministratorManage or any
                // resource claim, because no entry has a resource type as its base.
                if (dependantClaims.Count() > 0)
                {
                    // Each pass reruns the Where/SelectMany filter over the list held by
                    // AllDependentClaims, and yields dependents in entry order and then in list
                    // order.
                    foreach (var dependantClaim in dependantClaims)
                    {
                        // Copies only type and value into a new Claim, so the shared static
                        // template is never given organisation properties.
                        Claim newClaim = new Claim(dependantClaim.Type, dependantClaim.Value);
                        // The guids always come from the original baseClaim. Passing newClaim into
                        // the recursion carries them down to nested levels. The returned claim
                        // replaces newClaim.
                        newClaim = ClaimHelper.AddProperty_OrganizationGuids(newClaim,
                            ClaimHelper.GetOrganizationGuids(baseClaim).ToArray());
                        // Added before recursing, so a nested base such as DoorModuleRead appears
                        // in the result ahead of the resource claims it implies.
                        result.Add(newClaim);
                        // Depth-first: each claim is followed immediately by its own expansion.
                        // There is no visited set, so the base-to-dependent graph must stay
                        // acyclic or this recursion never ends. Duplicates reached through two
                        // paths are kept.
                        result.AddRange(GetDependantClaimsForOrganization(newClaim));
                    }
                }

                // Example: DoorModuleRead with guids {A} gives 11 fresh claims, each tagged {A}.
                // None of them recurses further, because their resource types have no entries.
                return result;
            }

            /// <summary>
            /// Returns every claim implied by baseClaim, directly or transitively, without
            /// baseClaim itself. An unmatched type gives an empty list. Example: DoorModuleManage
            /// gives 24 claims, because DoorModuleRead is one of its 13 direct claims and expands
            /// to 11 more.
            /// </summary>
            public static IEnumerable<Claim> GetDependantClaims(Claim baseClaim)
            {
                // Matching uses only Type equality, as in the organisation variant. A claim of the
                // right type with any value, such as "enabled" instead of "active", still expands.
                var result = new List<Claim>();
                // A lazy query, so the Count() and the foreach below each run the filter again.
                var dependantClaims = AllDependentClaims.Where(x => x.BaseClaim.Type == baseClaim.Type)
                    .SelectMany(x => x.DependentClaims);

                if (dependantClaims == null) return new List<Claim>();

                // An unmatched type skips the loop and returns the empty list.
                if (dependantClaims.Count() > 0)
                {
                    // Example: for UserModuleManage the loop sees 11 direct claims. Only
                    // UserModuleRead has an entry, and it adds 5 more, so 16 claims are returned.
                    foreach (var dependantClaim in dependantClaims)
                    {
                        // Fresh copies of type and value only, so callers can modify results
                        // without touching the static templates.
                        Claim newClaim = new Claim(dependantClaim.Type, dependantClaim.Value);
                        // Added before its own expansion. UserModuleRead is therefore followed at
                        // once by UsersRead, UserGroupsRead, LogsRead, CredentialsRead and
                        // OrganizationsRead, and only then comes UsersCreate.
                        result.Add(newClaim);
                        // Same acyclicity rule as the organisation variant. No deduplication is
                        // done, so order and repeats follow the dependency lists exactly.
                        result.AddRange(GetDependantClaims(newClaim));
                    }
                }

                // A new list is built on every call, and nothing is cached between calls.
                return result;
            }

            /// <summary>
            /// Door module read expands only into resource read claims, none of which has entries
            /// of its own, so expansion stops here.
            /// </summary>
            public static DependentClaim DoorModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.DoorModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.DoorsRead,
                    ResourceClaims.DoorGroupsRead,
                    ResourceClaims.TimeSchedulesRead,
                    ResourceClaims.CalendarsRead,
                    ResourceClaims.LogsRead,
                    ResourceClaims.AccessProfilesRead,
                    ResourceClaims.CredentialsRead,
                    ResourceClaims.UsersRead,

                    ResourceClaims.ControllerFirmwareRead,
                    ResourceClaims.ControllersRead,
                    ResourceClaims.OrganizationsRead

                }
            };

            /// <summary>
            /// Includes DoorModuleRead, so manage implies everything read implies through the
            /// recursion. The door command resource claims are granted directly here rather than
            /// through the command-action entries.
            /// </summary>
            public static DependentClaim DoorModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.DoorModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.DoorModuleRead,
                    ResourceClaims.DoorsCreate,
                    ResourceClaims.DoorsUpdate,
                    ResourceClaims.DoorsDelete,
                    ResourceClaims.DoorGroupsCreate,
                    ResourceClaims.DoorGroupsUpdate,
                    ResourceClaims.DoorGroupsDelete,
                    ResourceClaims.LogsCreate,

                    ResourceClaims.DoorsUnlock,
                    ResourceClaims.DoorsLockdown,
                    ResourceClaims.DoorsCancelLockdown,
                    ResourceClaims.DoorsResetReaderComms,
                    ResourceClaims.DoorsToggle

                }
            };

            /// <summary>
            /// Read-level resource claims granted with the user module.
            /// </summary>
            public static DependentClaim UserModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.UserModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.UsersRead,
                    ResourceClaims.UserGroupsRead,
                    ResourceClaims.LogsRead,
                    ResourceClaims.CredentialsRead,
                    ResourceClaims.OrganizationsRead
                }
            };

            /// <summary>
            /// DoorModuleRead-style pattern: the module's read right pulls in the read resources,
            /// and this list adds the write actions.
            /// </summary>
            public static DependentClaim UserModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.UserModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.UserModuleRead,
                    ResourceClaims.UsersCreate,
                    ResourceClaims.UsersUpdate,
                    ResourceClaims.UsersDelete,
                    ResourceClaims.UserGroupsCreate,
                    ResourceClaims.UserGroupsUpdate,
                    ResourceClaims.UserGroupsDelete,
                    ResourceClaims.CredentialsCreate,
                    ResourceClaims.CredentialsUpdate,
                    ResourceClaims.CredentialsDelete,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// Access profile read also grants read on doors, door groups, time schedules and
            /// organisations. Expansion gives these 5 claims and stops, because all are resource
            /// claims. AccessProfileModuleManage therefore expands to 10: its 5 direct claims plus
            /// these 5.
            /// </summary>
            public static DependentClaim AccessProfileModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.AccessProfileModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.AccessProfilesRead,
                    ResourceClaims.DoorsRead,
                    ResourceClaims.DoorGroupsRead,
                    ResourceClaims.TimeSchedulesRead,
                    ResourceClaims.OrganizationsRead
                }
            };

            /// <summary>
            /// Manage adds create, update and delete on top of AccessProfileModuleRead's expansion.
            /// </summary>
            public static DependentClaim AccessProfileModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.AccessProfileModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.AccessProfileModuleRead,
                    ResourceClaims.AccessProfilesCreate,
                    ResourceClaims.AccessProfilesUpdate,
                    ResourceClaims.AccessProfilesDelete,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// Expands to 2 claims, CalendarsRead and OrganizationsRead.
            /// </summary>
            public static DependentClaim CalendarModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.CalendarModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.CalendarsRead,
                    ResourceClaims.OrganizationsRead
                }
            };

            /// <summary>
            /// Expanding CalendarModuleManage gives 7 claims in this order: CalendarModuleRead,
            /// CalendarsRead, OrganizationsRead, then CalendarsCreate, CalendarsUpdate,
            /// CalendarsDelete and LogsCreate.
            /// </summary>
            public static DependentClaim CalendarModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.CalendarModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.CalendarModuleRead,
                    ResourceClaims.CalendarsCreate,
                    ResourceClaims.CalendarsUpdate,
                    ResourceClaims.CalendarsDelete,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// Same shape as the calendar read entry: 2 claims.
            /// </summary>
            public static DependentClaim TimeScheduleModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.TimeScheduleModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.TimeSchedulesRead,
                    ResourceClaims.OrganizationsRead
                }
            };

            /// <summary>
            /// Mirrors the calendar manage entry with time schedule writes, for 7 claims in all.
            /// </summary>
            public static DependentClaim TimeScheduleModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.TimeScheduleModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.TimeScheduleModuleRead,
                    ResourceClaims.TimeSchedulesCreate,
                    ResourceClaims.TimeSchedulesUpdate,
                    ResourceClaims.TimeSchedulesDelete,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// Controller read reaches firmware, doors and beacons, so expansion yields these 4
            /// claims. ControllerModuleManage therefore gives 13: its 9 direct claims plus these 4.
            /// </summary>
            public static DependentClaim ControllerModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.ControllerModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.ControllersRead,
                    ResourceClaims.ControllerFirmwareRead,
                    ResourceClaims.DoorsRead,
                    ResourceClaims.BeaconsRead
                }
            };

            /// <summary>
            /// Includes the beacon update together with the controller and firmware actions.
            /// </summary>
            public static DependentClaim ControllerModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.ControllerModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.ControllerModuleRead,
                    ResourceClaims.ControllersCreate,
                    ResourceClaims.ControllersUpdate,
                    ResourceClaims.ControllersDelete,
                    ResourceClaims.ControllerFirmwareCreate,
                    ResourceClaims.ControllerFirmwareUpdate,
                    ResourceClaims.ControllerFirmwareDelete,
                    ResourceClaims.BeaconsUpdate,
                    ResourceClaims.LogsCreate

                }
            };

            /// <summary>
            /// Expands to MobileProgrammingDevicesRead and OperatorsRead, 2 claims. The manage
            /// entry gives 8 in total, with OperatorsRead appearing twice.
            /// </summary>
            public static DependentClaim MobileProgrammingDeviceModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.MobileProgrammingDeviceModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.MobileProgrammingDevicesRead,
                    ResourceClaims.OperatorsRead
                }
            };

            /// <summary>
            /// OperatorsRead appears here and also through MobileProgrammingDeviceModuleRead, so
            /// the expanded result lists it twice.
            /// </summary>
            public static DependentClaim MobileProgrammingDeviceModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.MobileProgrammingDeviceModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.MobileProgrammingDeviceModuleRead,
                    ResourceClaims.MobileProgrammingDevicesCreate,
                    ResourceClaims.MobileProgrammingDevicesUpdate,
                    ResourceClaims.MobileProgrammingDevicesDelete,
                    ResourceClaims.LogsCreate,
                    ResourceClaims.OperatorsRead
                }
            };

            /// <summary>
            /// Expands to 4 claims: LogsRead, DoorsRead, UsersRead and OrganizationsRead.
            /// LogModuleManage therefore gives 7: LogModuleRead, these 4, LogsDelete and
            /// LogsCreate.
            /// </summary>
            public static DependentClaim LogModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.LogModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.LogsRead,
                    ResourceClaims.DoorsRead,
                    ResourceClaims.UsersRead,
                    ResourceClaims.OrganizationsRead
                }
            };

            /// <summary>
            /// Adds delete and create on logs on top of LogModuleRead's expansion.
            /// </summary>
            public static DependentClaim LogModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.LogModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.LogModuleRead,
                    ResourceClaims.LogsDelete,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// Expands to 3 claims. CredentialModuleManage therefore gives 12: its 9 direct claims
            /// plus these 3.
            /// </summary>
            public static DependentClaim CredentialModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.CredentialModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.CredentialsRead,
                    ResourceClaims.UsersRead,
                    ResourceClaims.OrganizationsRead
                }
            };

            /// <summary>
            /// Grants full access-profile actions as well as credential actions. AccessProfilesRead
            /// reaches the result directly, with no module read right involved.
            /// </summary>
            public static DependentClaim CredentialModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.CredentialModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.CredentialModuleRead,
                    ResourceClaims.CredentialsCreate,
                    ResourceClaims.CredentialsDelete,
                    ResourceClaims.CredentialsUpdate,
                    ResourceClaims.AccessProfilesCreate,
                    ResourceClaims.AccessProfilesDelete,
                    ResourceClaims.AccessProfilesRead,
                    ResourceClaims.AccessProfilesUpdate,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// AccessProfilesRead-style direct grant: OrganizationsRead is listed here alongside
            /// OrganizationModuleRead.
            /// </summary>
            public static DependentClaim OrganizationModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.OrganizationModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.OrganizationModuleRead,
                    ResourceClaims.OrganizationsCreate,
                    ResourceClaims.OrganizationsDelete,
                    ResourceClaims.OrganizationsRead,
                    ResourceClaims.OrganizationsUpdate
                }
            };

            /// <summary>
            /// Expands to 2 claims, OperatorsRead and OperatorRolesRead. OperatorModuleManage
            /// therefore gives 11: its 9 direct claims plus these 2.
            /// </summary>
            public static DependentClaim OperatorModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.OperatorModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.OperatorsRead,
                    ResourceClaims.OperatorRolesRead
                }
            };

            /// <summary>
            /// A command action claim implies reading doors and controllers plus the matching door
            /// resource command.
            /// </summary>
            public static DependentClaim UnlockCommandActionDependencies = new DependentClaim
            {
                BaseClaim = CommandActionClaims.QuickUnlockAllow,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.DoorsRead,
                    ResourceClaims.ControllersRead,
                    ResourceClaims.DoorsUnlock
                }
            };
            /// <summary>
            /// Same shape as the unlock entry, with DoorsToggle as the third claim, so it expands
            /// to 3 claims.
            /// </summary>
            public static DependentClaim ToggleCommandActionDependencies = new DependentClaim
            {
                BaseClaim = CommandActionClaims.ToggleAllow,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.DoorsRead,
                    ResourceClaims.ControllersRead,
                    ResourceClaims.DoorsToggle

                }
            };
            /// <summary>
            /// Same shape, with DoorsLockdown as the third claim.
            /// </summary>
            public static DependentClaim LockdownCommandActionDependencies = new DependentClaim
            {
                BaseClaim = CommandActionClaims.LockdownAllow,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.DoorsRead,
                    ResourceClaims.ControllersRead,
                    ResourceClaims.DoorsLockdown

                }
            };
            /// <summary>
            /// Same shape, with DoorsCancelLockdown as the third claim.
            /// </summary>
            public static DependentClaim CancelLockdownCommandActionDependencies = new DependentClaim
            {
                BaseClaim = CommandActionClaims.CancelLockdownAllow,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.DoorsRead,
                    ResourceClaims.ControllersRead,
                    ResourceClaims.DoorsCancelLockdown

                }
            };
            /// <summary>
            /// Same shape, with DoorsResetReaderComms as the third claim.
            /// </summary>
            public static DependentClaim ResetReaderCommsCommandActionDependencies = new DependentClaim
            {
                BaseClaim = CommandActionClaims.ResetReaderCommsAllow,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.DoorsRead,
                    ResourceClaims.ControllersRead,
                    ResourceClaims.DoorsResetReaderComms

                }
            };


            /// <summary>
            /// Manage adds operator and role write actions plus password change on top of
            /// OperatorModuleRead.
            /// </summary>
            public static DependentClaim OperatorModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.OperatorModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.OperatorModuleRead,
                    ResourceClaims.OperatorsCreate,
                    ResourceClaims.OperatorsUpdate,
                    ResourceClaims.OperatorsDelete,
                    ResourceClaims.OperatorRolesCreate,
                    ResourceClaims.OperatorRolesUpdate,
                    ResourceClaims.OperatorRolesDelete,
                    ResourceClaims.OperatorsChangePassword,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// One-to-one mapping: ReportingModuleRead expands to ReportingRead only.
            /// </summary>
            public static DependentClaim ReportingModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.ReportingModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.ReportingRead
                }
            };

            /// <summary>
            /// Expands to SettingsManagementRead only. The manage entry below adds 5 more, giving 6
            /// in total.
            /// </summary>
            public static DependentClaim SettingsManagementModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.SettingsManagementModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.SettingsManagementRead
                }
            };

            /// <summary>
            /// Adds LogsRead rather than LogsCreate.
            /// </summary>
            public static DependentClaim SettingsManagementModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.SettingsManagementModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.SettingsManagementModuleRead,
                    ResourceClaims.SettingsManagementCreate,
                    ResourceClaims.SettingsManagementUpdate,
                    ResourceClaims.SettingsManagementDelete,
                    ResourceClaims.LogsRead
                }
            };

            /// <summary>
            /// Expands to 3 claims: UsersRead, LogsRead and CredentialsRead. The manage entry below
            /// then gives 6: CredentialCardModuleRead, these 3, CredentialsUpdate and LogsCreate.
            /// </summary>
            public static DependentClaim CredentialCardModuleReadDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.CredentialCardModuleRead,
                DependentClaims = new List<Claim>
                {
                    ResourceClaims.UsersRead,
                    ResourceClaims.LogsRead,
                    ResourceClaims.CredentialsRead
                }
            };

            /// <summary>
            /// Manage adds only credential update and log creation on top of the card module's read
            /// set.
            /// </summary>
            public static DependentClaim CredentialCardModuleManageDependencies = new DependentClaim
            {
                BaseClaim = ModuleClaims.CredentialCardModuleManage,
                DependentClaims = new List<Claim>
                {
                    ModuleClaims.CredentialCardModuleRead,
                    ResourceClaims.CredentialsUpdate,
                    ResourceClaims.LogsCreate
                }
            };

            /// <summary>
            /// Only the entries listed here are used by the expansion methods. A DependentClaim
            /// declared above but absent from this list has no effect there. Must stay declared
            /// after the entries it lists, or it would hold nulls.
            /// </summary>
            public static IEnumerable<DependentClaim> AllDependentClaims = new List<DependentClaim>
            {
                DoorModuleReadDependencies,
                DoorModuleManageDependencies,
                UserModuleReadDependencies,
                UserModuleManageDependencies,
                AccessProfileModuleReadDependencies,
                AccessProfileModuleManageDependencies,
                CalendarModuleReadDependencies,
                CalendarModuleManageDependencies,
                TimeScheduleModuleReadDependencies,
                TimeScheduleModuleManageDependencies,
                ControllerModuleReadDependencies,
                ControllerModuleManageDependencies,
                MobileProgrammingDeviceModuleReadDependencies,
                MobileProgrammingDeviceModuleManageDependencies,
                LogModuleReadDependencies,
                LogModuleManageDependencies,
                OperatorModuleReadDependencies,
                OperatorModuleManageDependencies,
                ReportingModuleReadDependencies,
                SettingsManagementModuleReadDependencies,
                SettingsManagementModuleManageDependencies,
                CredentialModuleReadDependencies,
                CredentialModuleManageDependencies,
                CredentialCardModuleReadDependencies,
                CredentialCardModuleManageDependencies,
                UnlockCommandActionDependencies,
                ToggleCommandActionDependencies,
                LockdownCommandActionDependencies,
                CancelLockdownCommandActionDependencies,
                ResetReaderCommsCommandActionDependencies,
                OrganizationModuleManageDependencies
            };

            /// <summary>
            /// Manage-level entries, and it also includes ReportingModuleReadDependencies. The
            /// expansion methods do not read this list.
            /// </summary>
            public static IEnumerable<DependentClaim> AllManageDependentClaims = new List<DependentClaim>
            {
                DoorModuleManageDependencies,
                UserModuleManageDependencies,
                AccessProfileModuleManageDependencies,
                CalendarModuleManageDependencies,
                TimeScheduleModuleManageDependencies,
                ControllerModuleManageDependencies,
                MobileProgrammingDeviceModuleManageDependencies,
                LogModuleManageDependencies,
                OperatorModuleManageDependencies,
                ReportingModuleReadDependencies,
                SettingsManagementModuleManageDependencies,
                CredentialModuleManageDependencies,
                CredentialCardModuleManageDependencies,
                OrganizationModuleManageDependencies
            };

            /// <summary>
            /// Command-action entries. The expansion methods do not read this list.
            /// </summary>
            public static IEnumerable<DependentClaim> AllCommandActionDependentClaims = new List<DependentClaim>
            {
                UnlockCommandActionDependencies,
                ToggleCommandActionDependencies,
                LockdownCommandActionDependencies,
                CancelLockdownCommandActionDependencies
            };
        }


        /// <summary>
        /// One rule: holding BaseClaim implies every claim in DependentClaims. Only BaseClaim.Type
        /// is used for matching. A null DependentClaims on a matched entry would make SelectMany
        /// throw.
        /// </summary>
        public class DependentClaim
        {
            /// <summary>
            /// Compared only through its Type. Its Value and any properties are ignored by the
            /// expansion methods.
            /// </summary>
            public Claim BaseClaim { get; set; }
            /// <summary>
            /// Read lazily through SelectMany on every expansion. The order of this list sets the
            /// order of the expanded result, and duplicates in it are kept.
            /// </summary>
            public IEnumerable<Claim> DependentClaims { get; set; }
        }

        /// <summary>
        /// Action segments for resource and module claim types. Changing a value renames every
        /// claim built with it.
        /// </summary>
        public static class Action
        {
            /// <summary>
            /// Shared by resource and module claims. Manage appears only in module and mpd claim
            /// types, never in resource ones.
            /// </summary>
            public const string Read = "read";
            public const string Create = "create";
            public const string Update = "update";
            public const string Delete = "delete";
            public const string Manage = "manage";
        }

        /// <summary>
        /// Action segments shared by the command-action claims and the door resource command
        /// claims.
        /// </summary>
        public static class CommandAction
        {
            public const string Unlock = "unlock";

            public const string Lockdown = "lockdown";

            public const string CancelLockdown = "cancellockdown";

            public const string Toggle = "toggle";

            /// <summary>
            /// Used only by DoorRemoteLockInfoAllow.
            /// </summary>
            public const string LockInfo = "lockinfo";

            /// <summary>
            /// Used only by DoorRemoteLockConfigureAllow.
            /// </summary>
            public const string LockConfigure = "lockconfigure";

            /// <summary>
            /// Used by ResetReaderCommsAllow and by ResourceClaims.DoorsResetReaderComms.
            /// </summary>
            public const string ResetReaderComms = "resetreadercomms";

            /// <summary>
            /// Used only by BatchRemoteCommandsAllow.
            /// </summary>
            public const string BatchRemoteCommands = "batchremotecommands";
        }

        /// <summary>
        /// Client segments for the command-client claims.
        /// </summary>
        public static class CommandClient
        {
            public const string Pc = "client_pc";
            public const string Mobile = "client_mobile";
        }

        /// <summary>
        /// Module segments. Several are equal to Resource values, and only the path segment chosen
        /// by the builder keeps the two kinds apart.
        /// </summary>
        public static class Module
        {
            /// <summary>
            /// Values are lowercase and compared as exact strings, because the expansion methods
            /// match types with ==, which is ordinal and case-sensitive for strings.
            /// </summary>
            public const string AccessProfiles = "accessprofiles";
            public const string Beacons = "beacons";
            public const string Calendars = "calendars";
            public const string Controllers = "controllers";
            public const string ControllerFirmware = "controllerfirmware";
            public const string Credentials = "credentials";
            public const string Doors = "doors";
            public const string DoorGroups = "doorgroups";
            public const string Logs = "logs";
            public const string MobileProgrammingDevices = "mobileprogrammingdevices";
            public const string Operators = "operators";
            public const string Reporting = "reporting";
            public const string SettingsManagement = "settingsmanagement";
            public const string TimeSchedules = "timeschedules";
            public const string Users = "users";
            public const string Organizations = "organizations";
            /// <summary>
            /// Kept apart from Credentials: "credentialcard" and "credentials" produce different
            /// module types with separate dependency entries.
            /// </summary>
            public const string CredentialCard = "credentialcard";
            /// <summary>
            /// Used only by SystemAdministratorManage.
            /// </summary>
            public const string SystemAdministrator = "systemadministrator";

        }

        /// <summary>
        /// Holds operator-specific action segments. ChangePassword is its only member and is used
        /// by ResourceClaims.OperatorsChangePassword.
        /// </summary>
        public static class OperatorAction
        {
            public const string ChangePassword = "changepassword";
        }

        /// <summary>
        /// Resource segments. OperatorRoles and UserGroups exist only here, not in Module.
        /// </summary>
        public static class Resource
        {
            /// <summary>
            /// Where a name exists in both classes, the value matches its Module namesake character
            /// for character. No code here depends on that equality, because each builder adds its
            /// own kind segment.
            /// </summary>
            public const string AccessProfiles = "accessprofiles";
            public const string Beacons = "beacons";
            public const string Calendars = "calendars";
            public const string Controllers = "controllers";
            public const string ControllerFirmware = "controllerfirmware";
            public const string Credentials = "credentials";
            public const string Doors = "doors";
            public const string DoorGroups = "doorgroups";
            public const string Logs = "logs";
            public const string MobileProgrammingDevices = "mobileprogrammingdevices";
            public const string Operators = "operators";
            /// <summary>
            /// Used by the four OperatorRoles resource claims.
            /// </summary>
            public const string OperatorRoles = "operatorroles";
            public const string Reporting = "reporting";
            public const string SettingsManagement = "settingsmanagement";
            public const string TimeSchedules = "timeschedules";
            public const string Users = "users";
            /// <summary>
            /// Used by the four UserGroups resource claims.
            /// </summary>
            public const string UserGroups = "usergroups";
            public const string Organizations = "organizations";
            public const string CredentialCard = "credentialcard";

        }
    }
}
