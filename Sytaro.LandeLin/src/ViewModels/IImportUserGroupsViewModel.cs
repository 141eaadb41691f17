/*
 * Declares what a user group CSV import screen exposes: loading a file yields a string, importing
 * yields a collection of ImportResults over ImportUserGroupDTO rows, and rows, selected groups and
 * import issues are read-only observable lists. ImportConfirmation hands a string to a handler the
 * view registers and awaits a bool. HasImportErrors, HasCSVLoaded and IsLoading are read-only
 * flags for the view to bind to.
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
    public interface IImportUserGroupsViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        ReadOnlyObservableCollection<ImportResults<ImportUserGroupDTO>> ImportResults { get; }

        string[] CustomFieldColumns { get; }
        IEnumerable<string> Breadcrumbs { get; }

        IAttachedSelector Selector { get; }

        ReadOnlyObservableCollection<ImportUserGroupDTO> SelectedUserGroups { get; }

        /// <summary>
        /// Used to Load, import and export csv files.
        /// </summary>
        ReactiveCommand<Unit, string> LoadCsvCommand { get; }

        /// <summary>
        /// Each run emits a CustomObservableCollection, which, unlike ImportResults, can be changed
        /// in place by whoever receives it.
        /// </summary>
        ReactiveCommand<Unit, CustomObservableCollection<ImportResults<ImportUserGroupDTO>>> ImportCommand { get; }

        ReactiveCommand<Unit, Unit> SaveCSVCommand { get; }

        /// <summary>
        /// The edit command's parameter is the DTO itself, while the remove command's parameter is
        /// the ImportResults row that wraps it.
        /// </summary>
        ReactiveCommand<ImportUserGroupDTO, Unit> EditUserGroupCommand { get; }
        ReactiveCommand<ImportResults<ImportUserGroupDTO>, Unit> RemoveUserGroupCommand { get; }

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
        /// Replacing the dictionary through the setter is the observable way to change it, since a
        /// Dictionary reports no item changes.
        /// </summary>
        Dictionary<string, bool> ColumnVisibility { get; set; }

        bool HasCSVLoaded { get; }


        #endregion IDE Suggested Properties and Methods
    }
}
