#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditFirmwareGeneralViewModel : IRoutableViewModel
    {
        #region Properties

        string Title { get; }
        FirmwareFile ControllerFirmware { get; }
        IEditFirmwareViewModel ParentViewModel { get; }

        #endregion

        #region Reactive Confirmations

        Interaction<string, bool> SaveConfirmation { get; }

        #endregion
    }
}
#endif
