#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Reactive;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.Devices.Communication;
using Sytaro.LandeLin.Devices.USB;
using Sytaro.LandeLin.ViewModels.Settings;
using Sytaro.LandeLin.ViewModels.Tables;
using Sytaro.Client.Entities;
using Sytaro.Client.Entities.Services;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.Security.Cryptography;
using ReactiveUI;
using Splat;
using Sytaro.Security.Cryptography.CardCredential;
using AdminCardData = LandeVex.AdminCardData;
using LandeVex;
using Reader = LandeVex.Reader;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Represents the EditControllerViewModel.
    /// </summary>
    public interface IEditControllerViewModel : IRoutableViewModel, IContainsHeader
    {
        #region Models

        Controller Controller { get; }

        #endregion

        #region UI

        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        #endregion

        Task<bool> TryLeaveCurrentTabAsync();
    }
}
#endif
