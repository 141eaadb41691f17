/*
 * Defines the privileges tab of an operator role editor. LoadClaimsCommand yields
 * System.Security.Claims Claim objects. Editing is spread across one settable option per area,
 * typed by three enums: ModulePermissionOptions for fourteen modules, CommandPermissionOptions for
 * seven commands, and MpdPermissionOptions for three MPD areas. SaveCommand yields Unit rather
 * than GenericSaveEventArgs, and SaveConfirmation maps a string to a bool. Read-only flags report
 * whether this is the admin role, with an accompanying message, and whether privileges can be
 * edited.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Reactive;
using System.Security.Claims;
using Sytaro.LandeLin.Support.OperatorRolePermissionEnums;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorRolePrivilegesViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        OperatorRole OperatorRole { get; }
        ReactiveCommand<Unit, Unit> SaveCommand { get; }
        /// <summary>
        /// The claims come back as IEnumerable&lt;Claim&gt;, so they can be enumerated once or many
        /// times depending on how the implementation produces them.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<Claim>> LoadClaimsCommand { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }

        #region Modules
        // Modules
        ModulePermissionOptions SelectedDoorModuleOption { get; set; }
        ModulePermissionOptions SelectedUserModuleOption { get; set; }
        ModulePermissionOptions SelectedCredentialModuleOption { get; set; }
        ModulePermissionOptions SelectedCredentialCardModuleOption { get; set; }
        ModulePermissionOptions SelecteAccessProfileModuleOption { get; set; }
        ModulePermissionOptions SelectedCalendarModuleOption { get; set; }
        ModulePermissionOptions SelectedTimeScheduleModuleOption { get; set; }
        ModulePermissionOptions SelectedControllerModuleOption { get; set; }
        ModulePermissionOptions SelectedMPDModuleOption { get; set; }
        ModulePermissionOptions SelectedLogModuleOption { get; set; }
        ModulePermissionOptions SelectedOperatorModuleOption { get; set; }
        ModulePermissionOptions SelectedReportingModuleOption { get; set; }
        ModulePermissionOptions SelectedSettingsManagementModuleOption { get; set; }
        ModulePermissionOptions SelectedSystemAdministrationModuleOption { get; set; }

        #endregion

        #region Commands
        /// <summary>
        /// Command options use their own enum type, separate from ModulePermissionOptions, so a
        /// value cannot move between the two groups without an explicit cast.
        /// </summary>
        CommandPermissionOptions SelectedQuickUnlockCommandModuleOption { get; set; }
        CommandPermissionOptions SelectedToggleCommandModuleOption { get; set; }
        CommandPermissionOptions SelectedLockdownCommandModuleOption { get; set; }
        CommandPermissionOptions SelectedCancelLockdownCommandModuleOption { get; set; }
        CommandPermissionOptions SelectedRemoteLockInfoOption { get; set; }
        CommandPermissionOptions SelectedRemoteLockConfigureOption { get; set; }
        CommandPermissionOptions SelectedBatchRemoteCommandsOption { get; set; }

        #endregion

        #region MPD
        /// <summary>
        /// MPD options likewise have their own enum, MpdPermissionOptions, distinct from both the
        /// module and command enums.
        /// </summary>
        MpdPermissionOptions SelectedMpdUsersOption { get; set; }
        MpdPermissionOptions SelectedMpdDoorsOption { get; set; }
        MpdPermissionOptions SelectedMpdLogsOption { get; set; }

        #endregion

        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }

        /// <summary>
        /// IsAdminRole and AdminRoleMessage are both read-only, so the view can show the message
        /// alongside the flag but cannot change either.
        /// </summary>
        bool IsAdminRole { get; }
        string AdminRoleMessage { get; }

        /// <summary>
        /// This is separate from HasManagementPermissions, so the two flags can differ.
        /// </summary>
        bool CanEditPrivileges { get; }
    }
}
