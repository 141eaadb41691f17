/*
 * Declares what a user CSV import screen exposes. Loading a CSV yields a string, and importing
 * yields a collection of ImportResults over ImportUserDTO rows. Selected users and import issues
 * are read-only observable lists. ImportConfirmation sends a string to the view's handler and
 * awaits a bool. Its read-only flags cover loading state and whether import errors exist.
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
    public interface IImportUsersViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        ReadOnlyObservableCollection<ImportResults<ImportUserDTO>> ImportResults { get; }

        string[] CustomFieldColumns { get; }
        IEnumerable<string> Breadcrumbs { get; }

        IAttachedSelector Selector { get; }

        ReadOnlyObservableCollection<ImportUserDTO> SelectedUsers { get; }

        /// <summary>
        /// Used to Load, import and export csv files.
        /// </summary>
        ReactiveCommand<Unit, string> LoadCsvCommand { get; }

        /// <summary>
        /// Emits a mutable CustomObservableCollection per run; the ImportResults property is the
        /// read-only form.
        /// </summary>
        ReactiveCommand<Unit, CustomObservableCollection<ImportResults<ImportUserDTO>>> ImportCommand { get; }

        ReactiveCommand<Unit, Unit> SaveCSVCommand { get; }

        /// <summary>
        /// Edit takes an ImportUserDTO and removal takes the ImportResults wrapper, so the two
        /// bindings pass different objects for the same row.
        /// </summary>
        ReactiveCommand<ImportUserDTO, Unit> EditUserCommand { get; }
        ReactiveCommand<ImportResults<ImportUserDTO>, Unit> RemoveUserCommand { get; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        string FilePath { get; }

        Interaction<string, bool> ImportConfirmation { get; }

        void ExportToCsv();

        #region IDE Suggested Properties and Methods

        bool IsLoading { get; }

        ReadOnlyObservableCollection<ImportIssue> ImportErrors { get; }

        /// <summary>
        /// A flag beside ImportErrors; nothing in this contract derives one from the other.
        /// </summary>
        bool HasImportErrors { get; }

        #endregion IDE Suggested Properties and Methods
    }
}
