/*
 * Declares the tabbed container contract for editing a controller firmware file. It pairs the
 * FirmwareFile model with tab items, the selected tab and a save command whose setter lets it be
 * assigned after construction.
 */
using System.Reactive;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Represents the EditFirmwareViewModel.
    /// </summary>
    public interface IEditFirmwareViewModel : IRoutableViewModel, IContainsHeader
    {
        #region Models

        FirmwareFile ControllerFirmware { get; }

        #endregion

        #region UI

        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        #endregion
    }
}
