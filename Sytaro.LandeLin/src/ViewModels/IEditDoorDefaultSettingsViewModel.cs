#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Collections.Generic;
using Sytaro.Core.Enums;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;


namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorDefaultSettingsViewModel : IRoutableViewModel
    {
        #region Properties

        string Title { get; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        Interaction<string, bool> SaveConfirmation { get; }

        ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; }
        #endregion

        SytaroConfiguration Configuration { get; }
        IEnumerable<string> TimeZones { get; }

        List<LockMode> FilteredLockModes { get; }

        IEnumerable<LEDColorMask> FilteredLockdownLEDColors { get; }

        bool HasManagementPermissions { get; }
    }
}
#endif
