#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Collections.Generic;
using Sytaro.Core.Common;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;


namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditCredentialDefaultSettingsViewModel : IRoutableViewModel
    {
        #region Properties

        string Title { get; }
        CustomObservableCollection<SimpleKeyValuePair> AccessProfiles { get; set; }
        CustomObservableCollection<SimpleKeyValuePair> MPDs { get; set; }
        CustomObservableCollection<SimpleKeyValuePair> ExpirationSetting { get; set; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, IEnumerable<AccessProfile>> GetAccessProfilesCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; }
        ReactiveCommand<Unit, IEnumerable<OperatorMPD>> GetMPDsCommand { get; }
        #endregion

        #region Reactive Confirmations

        Interaction<string, bool> SaveConfirmation { get; }

        #endregion

        SytaroConfiguration Configuration { get; }

        bool HasValidPeriod { get; }
        bool HasValidExpirationPeriod { get; }

        bool HasManagementPermissions { get; }

        CustomObservableCollection<SimpleStringKeyValuePair> TimeOptions { get; }
    }
}
#endif
