/*
 * Declares what a controller list screen exposes; the screen routes, shows a header and can be
 * disposed. Controllers and the selected subset are read-only observable lists tied to an attached
 * selector, with filter, search and select-all state as settable properties. Child view models for
 * beacons and pending controllers are exposed as concrete classes. Deleting goes through
 * ConfirmDelete, which awaits a bool from the view's handler.
 */
using Sytaro.LandeLin.Support;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageControllersDynamicViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageControllersDynamic.xaml)
    /// </summary>
    public interface IManageControllersDynamicViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the breadcrumbs.
        /// </summary>
        IEnumerable<string> Breadcrumbs { get; }

        #region Interaction Properties

        Interaction<string, bool> ConfirmDelete { get; }

        #endregion Interaction Properties

        /// <summary>
        /// Settable, unlike SelectedControllers, so it can be bound two ways.
        /// </summary>
        bool AllSelected { get; set; }
        ReadOnlyObservableCollection<Controller> Controllers { get; }
        ReadOnlyObservableCollection<Controller> SelectedControllers { get; }
        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        /// <summary>
        /// Two independent flags, so both, either or neither may be set at once.
        /// </summary>
        bool OnlineFilter { get; set; }
        bool OfflineFilter { get; set; }
        string SearchText { get; set; }
        /// <summary>
        /// Concrete types rather than interfaces, so consumers of this contract depend on those
        /// classes directly.
        /// </summary>
        ManageBeaconsViewModel ManageBeaconsViewModel { get; }
        ManagePendingControllersViewModel ManagePendingControllersViewModel { get; }

        ReactiveCommand<Unit, Unit> ReloadCommand { get; }
        ReactiveCommand<Controller, Unit> EditControllerCommand { get; }
        /// <summary>
        /// Single deletion takes a Controller and yields a string; bulk deletion takes no argument
        /// and yields strings, so it works from state the implementation holds rather than from a
        /// parameter.
        /// </summary>
        ReactiveCommand<Controller, string> DeleteControllerCommand { get; }
        ReactiveCommand<Unit, IEnumerable<string>> DeleteSelectedControllersCommand { get; }
        /// <summary>
        /// Both copy commands take the address text itself as their parameter.
        /// </summary>
        ReactiveCommand<string, Unit> CopyMacAddressCommand { get; }
        ReactiveCommand<string, Unit> CopyHostAddressCommand { get; }
        ReactiveCommand<Unit, Unit> RefreshControllersCommand { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }
    }
}
