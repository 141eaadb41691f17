/*
 * Declares IconPackType and the ITempViewModel contract for a routable list of OperatorMPD items.
 * The contract covers selection, online and offline filters, search text, and refresh, new, edit
 * and delete commands; deletion is confirmed through a string-to-bool interaction.
 */
using Sytaro.LandeLin.Support;
using Sytaro.Client.Entities;
using Sytaro.Reports;
using Sytaro.Security;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The members start at 1, so the default value 0 names no member.
    /// </summary>
    public enum IconPackType
    {
        Modern = 1,
        Material = 2
    }

    public interface ITempViewModel : IRoutableViewModel
    {
        #region Properties
        string Title { get; }
        IEnumerable<string> Breadcrumbs { get; }
        Interaction<string, bool> ConfirmDelete { get; }
        bool AllSelected { get; set; }
        IReadOnlyReactiveList<OperatorMPD> OperatorMPDs { get; }
        IReadOnlyReactiveList<OperatorMPD> SelectedOperatorMPDs { get; }
        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        bool OnlineFilter { get; set; }
        bool OfflineFilter { get; set; }
        string SearchText { get; set; }
        ReactiveCommand<Unit> RefreshCommand { get; }
        ReactiveCommand<object> NewOperatorMPDCommand { get; }
        ReactiveCommand<object> EditOperatorMPDCommand { get; }
        /// <summary>
        /// Single delete yields one string, while deleting the selection yields one string per
        /// item.
        /// </summary>
        ReactiveCommand<string> DeleteOperatorMPDCommand { get; }
        ReactiveCommand<IEnumerable<string>> DeleteSelectedOperatorMPDsCommand { get; }
        #endregion
    }

}
