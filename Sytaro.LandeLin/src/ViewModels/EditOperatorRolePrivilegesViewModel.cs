/*
 * Maps an operator role's claims onto one option property per privilege area and turns the chosen
 * options back into claims. The constructor pairs each option property with its claims in three
 * tables (module, command, MPD), and ApplyClaims and BuildClaims both walk those same tables, so a
 * row added there is read and written alike. LoadClaimsCommand fetches the role's claims into
 * ApplyClaims, which also keeps the claims no row covers. SaveCommand sends those kept claims plus
 * one claim per chosen option to the provider, so loading should run before saving.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Security.Claims;
    using ReactiveUI;
    using Splat;
    using Sytaro.Client.Entities;
    using Sytaro.Core.Localization;
    using Sytaro.Core.UI;
    using Sytaro.LandeLin.Identity;
    using Sytaro.LandeLin.Providers;
    using Sytaro.LandeLin.Support.OperatorRolePermissionEnums;
    using Sytaro.Security;
    using Res = Sytaro.Core.Properties.Resources;
    using ModuleClaims = Sytaro.Security.SytaroClaimTypes.ModuleClaims;
    using CommandClaims = Sytaro.Security.SytaroClaimTypes.CommandActionClaims;
    using MpdClaims = Sytaro.Security.SytaroClaimTypes.MpdClaims;

    /// <summary>
    /// Privileges tab of an operator role. Each area's option stands for the module, command or
    /// MPD claims the role holds: loading reads them from the role's claims, saving writes the
    /// claims of the chosen options (and keeps the role's claims this tab does not show). The
    /// administrator role holds every privilege and is not edited here.
    /// </summary>
    public class EditOperatorRolePrivilegesViewModel : TabReactiveObject, IEditOperatorRolePrivilegesViewModel
    {
        private readonly IOperatorRoleProvider _operatorRoleProvider;
        private readonly Interaction<string, bool> _saveConfirmation = new Interaction<string, bool>();
        /// <summary>
        /// One row per module area: Get and Set reach the option property, Read and Manage are the
        /// claims it stands for, and either claim may be null when the area lacks that level.
        /// </summary>
        private readonly List<(Func<ModulePermissionOptions> Get, Action<ModulePermissionOptions> Set, Claim Read, Claim Manage)> _moduleAreas;
        private readonly List<(Func<CommandPermissionOptions> Get, Action<CommandPermissionOptions> Set, Claim Allow)> _commandAreas;
        private readonly List<(Func<MpdPermissionOptions> Get, Action<MpdPermissionOptions> Set, Claim Manage)> _mpdAreas;
        /// <summary>
        /// Claims the role held at the last load that match no row in the three tables; BuildClaims
        /// starts from them so saving does not drop them, and each load replaces the list.
        /// </summary>
        private List<Claim> _otherClaims = new List<Claim>();
        private bool _hasManagementPermissions;

        private ModulePermissionOptions _door, _user, _credential, _credentialCard, _accessProfile, _calendar, _timeSchedule,
            _controller, _mpd, _log, _operator, _reporting, _settingsManagement, _systemAdministration;
        private CommandPermissionOptions _quickUnlock, _toggle, _lockdown, _cancelLockdown, _remoteLockInfo, _remoteLockConfigure, _batchRemoteCommands;
        private MpdPermissionOptions _mpdUsers, _mpdDoors, _mpdLogs;

        public EditOperatorRolePrivilegesViewModel(IScreen screen, OperatorRole operatorRole, IOperatorRoleProvider operatorRoleProvider = null)
        {
            HostScreen = screen;
            OperatorRole = operatorRole;
            // An injected provider wins; otherwise it comes from the Splat service locator.
            _operatorRoleProvider = operatorRoleProvider ?? Locator.Current.GetService<IOperatorRoleProvider>();
            // Only the type of the operator-module manage claim is passed, so any value the
            // current principal holds for that type counts.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);

            _title = Res.ResourceManager.GetString("Privileges", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { OperatorRole.Name, _title };

            // Row order sets only the order of the saved module claims; each row is looked up on
            // its own.
            _moduleAreas = new List<(Func<ModulePermissionOptions>, Action<ModulePermissionOptions>, Claim, Claim)>
            {
                (() => SelectedDoorModuleOption, x => SelectedDoorModuleOption = x, ModuleClaims.DoorModuleRead, ModuleClaims.DoorModuleManage),
                (() => SelectedUserModuleOption, x => SelectedUserModuleOption = x, ModuleClaims.UserModuleRead, ModuleClaims.UserModuleManage),
                (() => SelectedCredentialModuleOption, x => SelectedCredentialModuleOption = x, ModuleClaims.CredentialModuleRead, ModuleClaims.CredentialModuleManage),
                (() => SelectedCredentialCardModuleOption, x => SelectedCredentialCardModuleOption = x, ModuleClaims.CredentialCardModuleRead, ModuleClaims.CredentialCardModuleManage),
                (() => SelecteAccessProfileModuleOption, x => SelecteAccessProfileModuleOption = x, ModuleClaims.AccessProfileModuleRead, ModuleClaims.AccessProfileModuleManage),
                (() => SelectedCalendarModuleOption, x => SelectedCalendarModuleOption = x, ModuleClaims.CalendarModuleRead, ModuleClaims.CalendarModuleManage),
                (() => SelectedTimeScheduleModuleOption, x => SelectedTimeScheduleModuleOption = x, ModuleClaims.TimeScheduleModuleRead, ModuleClaims.TimeScheduleModuleManage),
                (() => SelectedControllerModuleOption, x => SelectedControllerModuleOption = x, ModuleClaims.ControllerModuleRead, ModuleClaims.ControllerModuleManage),
                (() => SelectedMPDModuleOption, x => SelectedMPDModuleOption = x, ModuleClaims.MobileProgrammingDeviceModuleRead, ModuleClaims.MobileProgrammingDeviceModuleManage),
                (() => SelectedLogModuleOption, x => SelectedLogModuleOption = x, ModuleClaims.LogModuleRead, ModuleClaims.LogModuleManage),
                (() => SelectedOperatorModuleOption, x => SelectedOperatorModuleOption = x, ModuleClaims.OperatorModuleRead, ModuleClaims.OperatorModuleManage),
                // Reporting can only be read, and system administration only managed.
                (() => SelectedReportingModuleOption, x => SelectedReportingModuleOption = x, ModuleClaims.ReportingModuleRead, null),
                (() => SelectedSettingsManagementModuleOption, x => SelectedSettingsManagementModuleOption = x, ModuleClaims.SettingsManagementModuleRead, ModuleClaims.SettingsManagementModuleManage),
                (() => SelectedSystemAdministrationModuleOption, x => SelectedSystemAdministrationModuleOption = x, null, ModuleClaims.SystemAdministratorManage),
            };
            _commandAreas = new List<(Func<CommandPermissionOptions>, Action<CommandPermissionOptions>, Claim)>
            {
                (() => SelectedQuickUnlockCommandModuleOption, x => SelectedQuickUnlockCommandModuleOption = x, CommandClaims.QuickUnlockAllow),
                (() => SelectedToggleCommandModuleOption, x => SelectedToggleCommandModuleOption = x, CommandClaims.ToggleAllow),
                (() => SelectedLockdownCommandModuleOption, x => SelectedLockdownCommandModuleOption = x, CommandClaims.LockdownAllow),
                (() => SelectedCancelLockdownCommandModuleOption, x => SelectedCancelLockdownCommandModuleOption = x, CommandClaims.CancelLockdownAllow),
                (() => SelectedRemoteLockInfoOption, x => SelectedRemoteLockInfoOption = x, CommandClaims.DoorRemoteLockInfoAllow),
                (() => SelectedRemoteLockConfigureOption, x => SelectedRemoteLockConfigureOption = x, CommandClaims.DoorRemoteLockConfigureAllow),
                (() => SelectedBatchRemoteCommandsOption, x => SelectedBatchRemoteCommandsOption = x, CommandClaims.BatchRemoteCommandsAllow),
            };
            _mpdAreas = new List<(Func<MpdPermissionOptions>, Action<MpdPermissionOptions>, Claim)>
            {
                (() => SelectedMpdUsersOption, x => SelectedMpdUsersOption = x, MpdClaims.ManageUsers),
                (() => SelectedMpdDoorsOption, x => SelectedMpdDoorsOption = x, MpdClaims.ManageDoors),
                (() => SelectedMpdLogsOption, x => SelectedMpdLogsOption = x, MpdClaims.ManageLogs),
            };

            // Nothing here executes this command; until it runs, every option keeps its enum
            // default and _otherClaims stays empty.
            LoadClaimsCommand = ReactiveCommand.CreateFromTask(() => _operatorRoleProvider.GetOperatorRoleClaimsForRoleAsync(OperatorRole.OperatorRoleId));
            // A null result is treated as no claims, which sets every area to None and clears
            // _otherClaims.
            LoadClaimsCommand.Subscribe(claims => ApplyClaims(claims ?? Enumerable.Empty<Claim>()));
            LoadClaimsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the role's privileges", ex));

            // The save goes first and the confirmation only after it succeeds; if the save throws,
            // the confirmation is skipped and the error goes to the logger below.
            SaveCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // BuildClaims is read at execution time, so it reflects the options as they stand
                // when Save is pressed.
                await _operatorRoleProvider.SaveRoleClaimsAsync(BuildClaims(), OperatorRole.OperatorRoleId);
                // The view must register a handler for this interaction, since ReactiveUI throws
                // when an interaction is handled by nobody, and that exception would also land in
                // ThrownExceptions.
                await _saveConfirmation.Handle(OperatorRole.Name);
            }, this.WhenAnyValue(x => x.CanEditPrivileges));
            SaveCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving the role's privileges", ex));

            // The Save button shown in the tab header runs the same SaveCommand and so obeys the
            // same can-execute.
            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper
                {
                    Content = Res.ResourceManager.GetString("OperatorRolePrivSave", TranslationSource.Instance.CurrentCulture),
                    Command = SaveCommand
                }
            };
        }

        public OperatorRole OperatorRole { get; }

        public ReactiveCommand<Unit, Unit> SaveCommand { get; }

        public ReactiveCommand<Unit, IEnumerable<Claim>> LoadClaimsCommand { get; }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// Exact, case-sensitive string equality on the role name; a role with any other spelling
        /// counts as editable.
        /// </summary>
        public bool IsAdminRole => OperatorRole.Name == SytaroConstants.AdminRole;

        /// <summary>
        /// Unlike the title and the save label, this text is a literal and is not looked up in the
        /// resources.
        /// </summary>
        public string AdminRoleMessage => "The administrator role holds every privilege; its privileges cannot be changed.";

        /// <summary>
        /// Both the view and SaveCommand gate on this; the role must not be the administrator and
        /// the current operator must hold the manage permission.
        /// </summary>
        public bool CanEditPrivileges => HasManagementPermissions && !IsAdminRole;

        /// <summary>
        /// The segment ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment => "editoperatorroleprivileges";

        #region Modules
        /// <summary>
        /// All option properties raise change notifications, so values set by ApplyClaims show up
        /// in the bound view.
        /// </summary>
        public ModulePermissionOptions SelectedDoorModuleOption { get => _door; set => this.RaiseAndSetIfChanged(ref _door, value); }
        public ModulePermissionOptions SelectedUserModuleOption { get => _user; set => this.RaiseAndSetIfChanged(ref _user, value); }
        public ModulePermissionOptions SelectedCredentialModuleOption { get => _credential; set => this.RaiseAndSetIfChanged(ref _credential, value); }
        public ModulePermissionOptions SelectedCredentialCardModuleOption { get => _credentialCard; set => this.RaiseAndSetIfChanged(ref _credentialCard, value); }
        public ModulePermissionOptions SelecteAccessProfileModuleOption { get => _accessProfile; set => this.RaiseAndSetIfChanged(ref _accessProfile, value); }
        public ModulePermissionOptions SelectedCalendarModuleOption { get => _calendar; set => this.RaiseAndSetIfChanged(ref _calendar, value); }
        public ModulePermissionOptions SelectedTimeScheduleModuleOption { get => _timeSchedule; set => this.RaiseAndSetIfChanged(ref _timeSchedule, value); }
        public ModulePermissionOptions SelectedControllerModuleOption { get => _controller; set => this.RaiseAndSetIfChanged(ref _controller, value); }
        public ModulePermissionOptions SelectedMPDModuleOption { get => _mpd; set => this.RaiseAndSetIfChanged(ref _mpd, value); }
        public ModulePermissionOptions SelectedLogModuleOption { get => _log; set => this.RaiseAndSetIfChanged(ref _log, value); }
        public ModulePermissionOptions SelectedOperatorModuleOption { get => _operator; set => this.RaiseAndSetIfChanged(ref _operator, value); }
        public ModulePermissionOptions SelectedReportingModuleOption { get => _reporting; set => this.RaiseAndSetIfChanged(ref _reporting, value); }
        public ModulePermissionOptions SelectedSettingsManagementModuleOption { get => _settingsManagement; set => this.RaiseAndSetIfChanged(ref _settingsManagement, value); }
        public ModulePermissionOptions SelectedSystemAdministrationModuleOption { get => _systemAdministration; set => this.RaiseAndSetIfChanged(ref _systemAdministration, value); }
        #endregion

        #region Commands
        public CommandPermissionOptions SelectedQuickUnlockCommandModuleOption { get => _quickUnlock; set => this.RaiseAndSetIfChanged(ref _quickUnlock, value); }
        public CommandPermissionOptions SelectedToggleCommandModuleOption { get => _toggle; set => this.RaiseAndSetIfChanged(ref _toggle, value); }
        public CommandPermissionOptions SelectedLockdownCommandModuleOption { get => _lockdown; set => this.RaiseAndSetIfChanged(ref _lockdown, value); }
        public CommandPermissionOptions SelectedCancelLockdownCommandModuleOption { get => _cancelLockdown; set => this.RaiseAndSetIfChanged(ref _cancelLockdown, value); }
        public CommandPermissionOptions SelectedRemoteLockInfoOption { get => _remoteLockInfo; set => this.RaiseAndSetIfChanged(ref _remoteLockInfo, value); }
        public CommandPermissionOptions SelectedRemoteLockConfigureOption { get => _remoteLockConfigure; set => this.RaiseAndSetIfChanged(ref _remoteLockConfigure, value); }
        public CommandPermissionOptions SelectedBatchRemoteCommandsOption { get => _batchRemoteCommands; set => this.RaiseAndSetIfChanged(ref _batchRemoteCommands, value); }
        #endregion

        #region MPD
        public MpdPermissionOptions SelectedMpdUsersOption { get => _mpdUsers; set => this.RaiseAndSetIfChanged(ref _mpdUsers, value); }
        public MpdPermissionOptions SelectedMpdDoorsOption { get => _mpdDoors; set => this.RaiseAndSetIfChanged(ref _mpdDoors, value); }
        public MpdPermissionOptions SelectedMpdLogsOption { get => _mpdLogs; set => this.RaiseAndSetIfChanged(ref _mpdLogs, value); }
        #endregion

        /// <summary>
        /// Manage wins over read where a role holds both.
        /// </summary>
        private void ApplyClaims(IEnumerable<Claim> claims)
        {
            var held = claims.ToList();
            // A claim matches only when both Type and Value are equal; a null slot never matches,
            // so the reporting area can't load as Manage and system administration can't load as
            // Read.
            bool Has(Claim claim) => claim != null && held.Any(x => x.Type == claim.Type && x.Value == claim.Value);

            // Every area gets set, so options left from a previous load are always overwritten, to
            // None if nothing matches.
            foreach (var area in _moduleAreas)
                area.Set(Has(area.Manage) ? ModulePermissionOptions.Manage : Has(area.Read) ? ModulePermissionOptions.Read : ModulePermissionOptions.None);
            foreach (var area in _commandAreas)
                area.Set(Has(area.Allow) ? CommandPermissionOptions.Allow : CommandPermissionOptions.None);
            foreach (var area in _mpdAreas)
                area.Set(Has(area.Manage) ? MpdPermissionOptions.Manage : MpdPermissionOptions.None);

            // Example: held claims [DoorModuleRead, X], where X is in no table, leave _otherClaims
            // as [X].
            var shown = ShownClaims().ToList();
            _otherClaims = held.Where(x => !shown.Any(s => s.Type == x.Type && s.Value == x.Value)).ToList();
        }

        private List<Claim> BuildClaims()
        {
            // Copies the kept claims into a new list so that adding option claims does not grow
            // _otherClaims itself.
            var claims = new List<Claim>(_otherClaims);
            foreach (var area in _moduleAreas)
            {
                // Manage saves only the manage claim, not the read claim as well; if an area has
                // no manage claim (reporting), its read claim is saved instead, and Read on an
                // area with no read claim (system administration) saves nothing.
                var claim = area.Get() == ModulePermissionOptions.Manage ? area.Manage ?? area.Read
                    : area.Get() == ModulePermissionOptions.Read ? area.Read : null;
                if (claim != null)
                    claims.Add(claim);
            }
            // Worked through: door option Manage plus kept claim X gives [X, DoorModuleManage],
            // and only Allow or Manage options add a command or MPD claim.
            claims.AddRange(_commandAreas.Where(x => x.Get() == CommandPermissionOptions.Allow).Select(x => x.Allow));
            claims.AddRange(_mpdAreas.Where(x => x.Get() == MpdPermissionOptions.Manage).Select(x => x.Manage));
            return claims;
        }

        private IEnumerable<Claim> ShownClaims()
        {
            // Null module slots are dropped; command and MPD rows always carry a claim, so they
            // are not filtered.
            return _moduleAreas.SelectMany(x => new[] { x.Read, x.Manage }).Where(x => x != null)
                .Concat(_commandAreas.Select(x => x.Allow))
                .Concat(_mpdAreas.Select(x => x.Manage));
        }
    }
}
