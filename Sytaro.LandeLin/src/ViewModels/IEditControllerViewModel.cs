#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Reactive;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels.Settings;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using LandeVex;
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
