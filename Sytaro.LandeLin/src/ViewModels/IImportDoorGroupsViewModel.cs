/*
 * Declares what a door group CSV import screen exposes. LoadCsvCommand takes no argument and
 * yields a string, and ImportCommand yields a collection of per-row ImportResults. Rows, selected
 * rows, import issues and custom field columns are exposed for binding. ImportConfirmation is a
 * ReactiveUI interaction: the implementation passes a string to a handler registered by the view
 * and awaits its bool answer.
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
    public interface IImportDoorGroupsViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        ReadOnlyObservableCollection<ImportResults<ImportDoorGroupDTO>> ImportResults { get; }

        string[] CustomFieldColumns { get; }
        IEnumerable<string> Breadcrumbs { get; }

        IAttachedSelector Selector { get; }

        ReadOnlyObservableCollection<ImportDoorGroupDTO> SelectedDoors { get; }

        /// <summary>
        /// Used to Load, import and export csv files.
        /// </summary>
        ReactiveCommand<Unit, string> LoadCsvCommand { get; }

        /// <summary>
        /// Emits a mutable CustomObservableCollection on each run, while the ImportResults property
        /// exposes results only as a read-only observable collection.
        /// </summary>
        ReactiveCommand<Unit, CustomObservableCollection<ImportResults<ImportDoorGroupDTO>>> ImportCommand { get; }

        ReactiveCommand<Unit, Unit> SaveCSVCommand { get; }

        /// <summary>
        /// Editing takes the bare DTO but removal takes the ImportResults wrapper, so a remove
        /// binding has to pass the result row, not the DTO inside it.
        /// </summary>
        ReactiveCommand<ImportDoorGroupDTO, Unit> EditDoorCommand { get; }
        
        ReactiveCommand<ImportResults<ImportDoorGroupDTO>, Unit> RemoveDoorGroupCommand { get; }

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
        /// A plain Dictionary raises no change notifications, so only replacing the whole
        /// dictionary through the setter is visible to bindings; in-place edits are not.
        /// </summary>
        Dictionary<string, bool> ColumnVisibility { get; set; }

        bool HasCSVLoaded { get; }


        #endregion IDE Suggested Properties and Methods
    }
}
