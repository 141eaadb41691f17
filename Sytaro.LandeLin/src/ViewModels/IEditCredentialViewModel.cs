#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Windows.Controls;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;
using System.Collections.Generic;
using DynamicData.Binding;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditCredentialViewModel : IRoutableViewModel
    {
        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        Interaction<string, bool> SaveConfirmation { get; }

        ReactiveCommand<Unit, WriteToCardInfo> WriteToCardCommand { get; }
        Interaction<string, bool> WriteToCardException { get; }
        Interaction<string, bool> ChangeSwitchTechAdminDialog { get; }
        #endregion

        #region Properties

        Credential Credential { get; set; }
        string StampedIdDisplayString { get; }
        bool HasAssignedCryptoId { get; }
        bool USBConnected { get; set; }
        ObservableCollectionExtended<AccessProfile> AssignedAccessProfiles { get; }
        CustomObservableCollection<IPrivilegeItem> DirectPrivileges { get; }
        AccessProfile SelectedAccessProfileInput { get; set; }
        CustomObservableCollection<SimpleKeyValuePair> MPDs { get; }
        SytaroConfiguration Configuration { get; }

        ReactiveCommand<Unit, Unit> ShowAddAccessProfileCommand { get; }
        ReactiveCommand<AccessProfile, Unit> RemoveAssignedAccessProfileCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddDoorCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddDoorGroupCommand { get; }
        ReactiveCommand<PrivilegeItem, Unit> RemoveDirectPrivilegeCommand { get; }
        ReactiveCommand<PrivilegeItem, GenericSaveEventArgs> EditDirectPrivilegeCommand { get; }
        ReactiveCommand<AccessProfile, Unit> NavigateToAccessProfileCommand { get; }
        ReactiveCommand<PrivilegeItem, Unit> NavigateToPrivilegeItemCommand { get; }
        ReactiveCommand<Unit, IEnumerable<OperatorMPD>> GetMPDsCommand { get; }
        ReactiveCommand<Unit, bool> ToggleSwitchTechAdmin { get; }
        #endregion

        #region Reactive Confirmations

        Interaction<string, bool> ConfirmDelete { get; }

        #endregion

        IEnumerable<string> Breadcrumbs { get; }
        IEnumerable<CommandWrapper> HeaderCommands { get; }
        ReactiveCommand<TabControl, Unit> NavigateTab { get; }
        bool HasCryptoId { get; }
        bool PreciseCredentialActivationEnabled { get; }
        bool ShowExternalRegistration { get; }
        bool ShowExternalRegistrationStatus { get; }
        bool IsExternalAdminEnabled { get; }
        bool HasManagementPermissions { get; }
        int PrivilegeUsageCount { get; }
        bool IsDigitalIdLicenseFeatureEnabled { get; }
    }
}
#endif
