using Sytaro.LandeLin.Support;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using Sytaro.Core.Common;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageDoorGroupsViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageDoorGroups.xaml)
    /// </summary>
    public interface IManageDoorGroupsViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the breadcrumbs.
        /// </summary>
        IEnumerable<string> Breadcrumbs { get; }
        ReadOnlyObservableCollection<DoorGroup> DoorGroups { get; }
        ReadOnlyObservableCollection<DoorGroup> SelectedDoorGroups { get; }
        IAttachedSelector Selector { get; }

        #region Interaction Properties

        /// <summary>
        /// ReactiveUI throws when this is raised unhandled, so the view must register a handler
        /// before removals can be confirmed.
        /// </summary>
        Interaction<string, bool> ConfirmRemove { get; }

        #endregion Interaction Properties

        /// <summary>
        /// Settable so a select-all checkbox can bind two-way.
        /// </summary>
        bool AllSelected { get; set; }
        string SearchText { get; set; }
        bool IsLoadingList { get; }

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        /// <summary>
        /// Yields Unit, while EditDoorGroupCommand yields the editor view model, so the two need
        /// different subscribers.
        /// </summary>
        ReactiveCommand<Unit, Unit> NewDoorGroupCommand { get; }
        ReactiveCommand<DoorGroup, EditDoorGroupViewModel> EditDoorGroupCommand { get; }
        /// <summary>
        /// Yields a string rather than Unit or a view model.
        /// </summary>
        ReactiveCommand<DoorGroup, string> RemoveDoorGroupCommand { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }

        #region IDE Suggested Properties and Methods

        /// <summary>
        /// Determines if a organizations tab should be displayed.
        /// </summary>
        bool EnableOrganizations { get; }

        /// <summary>
        /// Yields an IRoutableViewModel, so a subscriber can pass it straight to router navigation.
        /// </summary>
        ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }

        ReactiveCommand<Unit, Unit> ExportCommand { get; }

        /// <summary>
        /// Yields an IRoutableViewModel for navigation, the same as ImportCommand.
        /// </summary>
        ReactiveCommand<Unit, IRoutableViewModel> ViewMatrixCommand { get; }

        bool HasManagementPermissions { get; }

        #endregion IDE Suggested Properties and Methods
    }
}
