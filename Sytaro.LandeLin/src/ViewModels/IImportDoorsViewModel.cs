/*
 * Declares what a door CSV import screen exposes. A no-argument load command yields a string, and
 * an import command yields ImportResults rows wrapping ImportDoorDTO values. Rows, selections,
 * issues and custom field columns are shown as observable collections or arrays.
 * ImportConfirmation lets the implementation ask the view a string question and await a bool reply
 * before an action.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using DynamicData.Binding;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IImportDoorsViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        ReadOnlyObservableCollection<ImportResults<ImportDoorDTO>> ImportResults { get; }
        string[] CustomFieldColumns { get; }
        IEnumerable<string> Breadcrumbs { get; }
        IAttachedSelector Selector { get; }
        ReadOnlyObservableCollection<ImportDoorDTO> SelectedDoors { get; }

        /// <summary>
        /// Used to Load, import and export csv files.
        /// </summary>
        ReactiveCommand<Unit, string> LoadCsvCommand { get; }
        /// <summary>
        /// The command's output is a mutable CustomObservableCollection, separate from the
        /// read-only ImportResults view above.
        /// </summary>
        ReactiveCommand<Unit, CustomObservableCollection<ImportResults<ImportDoorDTO>>> ImportCommand { get; }
        ReactiveCommand<Unit, Unit> SaveCSVCommand { get; }
        /// <summary>
        /// EditDoorCommand takes an ImportDoorDTO, but RemoveDoorCommand takes the ImportResults
        /// wrapper around one, so each binding needs the matching item type.
        /// </summary>
        ReactiveCommand<ImportDoorDTO, Unit> EditDoorCommand { get; }
        ReactiveCommand<ImportResults<ImportDoorDTO>, Unit> RemoveDoorCommand { get; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        string FilePath { get; }

        Interaction<string, bool> ImportConfirmation { get; }

        void ExportToCsv();

        #region IDE Suggested Properties and Methods

        bool IsLoading { get; }

        ReadOnlyObservableCollection<ImportIssue> ImportErrors { get; }

        bool HasImportErrors { get; }

        /// <summary>
        /// Settable as a whole; mutating the Dictionary in place raises no change notification of
        /// its own.
        /// </summary>
        Dictionary<string, bool> ColumnVisibility { get; set; }

        bool HasCSVLoaded { get; }


        #endregion IDE Suggested Properties and Methods
    }
}
