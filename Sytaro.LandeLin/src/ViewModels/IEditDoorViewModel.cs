/*
 * Declares the tabbed editor contract for a door: the Door model, its tab items and selected tab,
 * a settable save command, and a bridge support check that yields a bool. It also exposes the
 * status, advanced settings and general child view models. Because it extends IDisposable, whoever
 * creates an instance should dispose it when finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels.Settings;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Represents the EditDoorViewModel.
    /// </summary>
    public interface IEditDoorViewModel : IRoutableViewModel, IContainsHeader, IDisposable
    {
        #region Models

        Door Door { get; }

        #endregion

        #region UI

        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<System.Reactive.Unit, Sytaro.Core.UI.GenericSaveEventArgs> SaveCommand { get; set; }
        ReactiveCommand<System.Reactive.Unit, bool> CheckBridgeSupport { get; }

        #endregion

        #region ViewModels

        DoorStatusViewModel CurrentDoorStatusVM { get;  set; }
        IEditDoorAdvancedSettingsViewModel CurrentEditDoorAdvancedSettingsViewModel { get; set; }
        EditDoorGeneralViewModel CurrentEditDoorGeneralViewModel { get; set; }
        #endregion
    }
}
