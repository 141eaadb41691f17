/*
 * Declares the tabbed container contract for editing a door group, combining routing and header
 * support with a title, the tab items and the selected tab.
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
    /// Represents the EditDoorGroupViewModel.
    /// </summary>
    public interface IEditDoorGroupViewModel : IRoutableViewModel, IContainsHeader
    {
        #region Properties
        string Title { get; }
        #endregion
        #region UI

        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }

        #endregion

        #region Reactive Commands

        /// <summary>
        /// Has a setter, so the command can be assigned or replaced after the object exists.
        /// </summary>
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        #endregion
    }
}
