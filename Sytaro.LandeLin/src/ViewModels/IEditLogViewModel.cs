/*
 * Declares the tabbed container contract for viewing an audit log, exposing the AuditLog model,
 * the tab items and the selected tab; unlike the other editors shown, it declares no save command.
 */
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
    /// Represents the EditLogViewModel.
    /// </summary>
    public interface IEditLogViewModel : IRoutableViewModel, IContainsHeader
    {
        #region Models

        AuditLog AuditLog { get; }

        #endregion

        #region UI

        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }

        #endregion
    }
}
