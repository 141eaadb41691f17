/*
 * Defines the contract for an operator MPD list with selection, online/offline filters and search.
 * Create and edit commands yield an EditOperatorMPDViewModel for the view to show. Delete works on
 * one item or on the selection, after confirmation through ConfirmDelete.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using Sytaro.Client.Entities;
    using ReactiveUI;
    using System.Reactive;

    public interface IManageOperatorMPDsDynamicViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        
        IEnumerable<string> Breadcrumbs { get; }

        /// <summary>
        /// This interface declares a settable Header directly, so callers can replace it.
        /// </summary>
        HeaderViewModel Header { get; set; }

        Interaction<string, bool> ConfirmDelete { get; }

        bool AllSelected { get; set; }

        ReadOnlyObservableCollection<OperatorMPD> OperatorMPDs { get; }

        ReadOnlyObservableCollection<OperatorMPD> SelectedOperatorMPDs { get; }

        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        bool OnlineFilter { get; set; }
        bool OfflineFilter { get; set; }
        string SearchText { get; set; }

        #region Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        /// <summary>
        /// Create and edit both yield the editing view model, so the caller decides how to show it.
        /// </summary>
        ReactiveCommand<Unit, EditOperatorMPDViewModel> NewOperatorMPDCommand { get; }
        ReactiveCommand<OperatorMPD, EditOperatorMPDViewModel> EditOperatorMPDCommand { get; }
        ReactiveCommand<OperatorMPD, string> DeleteOperatorMPDCommand { get; }
        /// <summary>
        /// Takes no parameter, acts on SelectedOperatorMPDs and yields one string per result.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<string>> DeleteSelectedOperatorMPDsCommand { get; }
        #endregion
    }
}
