#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

using System.Reactive;
using DynamicData.Binding;
using LandeVex;


namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditControllerGeneralViewModel : IRoutableViewModel
    {
        #region Properties
        string Title { get; }
        Controller Controller { get; }
        bool ControllerConnected { get; }
        ControllerConnectionInfo ControllerConnectionInfo { get; }
        IEditControllerViewModel ParentViewModel { get; }

        #endregion

        #region Reactive Confirmations

        Interaction<string, bool> SaveConfirmation { get; }
        Interaction<bool, bool> UpdateControllerFirmwareComplete { get; }
        Interaction<string, bool> ControllerPasswordConfirmation { get; }
        Interaction<string, bool> GenerateNewPasswordConfirmation { get; }

        #endregion

        #region Properties

        IEnumerable<int> OnlineDoorIds { get; set; }
        int ControllerFirmwareId { get; set; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, ControllerConnectionInfo> LoadControllerConnectionInfo { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }

        ReactiveCommand<Unit, bool> LoadControllerOnline { get; set; }
        ReactiveCommand<Unit, IEnumerable<Door>> LoadAssignedOnlineDoors { get; set; }
        ObservableCollectionExtended<SimpleKeyValueWithOrganization> OnlineDoors { get; set; }
        ReactiveCommand<Unit, IEnumerable<SimpleKeyValueWithOrganization>> LoadOnlineDoors { get; set; }
        ObservableCollectionExtended<AssignOnlineDoorViewModel> AssignOnlineDoorVMs { get; set; }

        ReadOnlyObservableCollection<FirmwareFile> ControllerFirmwares { get; }
        ReactiveCommand<Unit, IEnumerable<FirmwareFile>> LoadControllerFirmwaresCommand { get; set; }
        ReactiveCommand<Unit, bool> UpdateControllerFirmwareCommand { get; set; }
        ReactiveCommand<Unit, Unit> NavigateToFirmwareCommand { get; set; }
        ReactiveCommand<Unit, AssignOnlineDoorViewModel> AddAssignedDoorCommand { get; }

        ReactiveCommand<Unit, bool> GetLogFilesCommand { get; }
        ReactiveCommand<Unit, string> GetControllerPasswordCommand { get; }
        ReactiveCommand<Unit, Unit> RestartControllerCommand { get; }
        ReactiveCommand<Unit, Unit> GenerateNewPasswordCommand { get; }
        #endregion

        bool HasManagementPermissions { get; }
    }
}
#endif
