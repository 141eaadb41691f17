/*
 * Declares what an access profile screen exposes; the screen routes, shows a header and can be
 * disposed. Profiles are a read-only observable list, and settable properties hold the new profile
 * name, whether the create form is visible, and search text. Commands on a profile take an
 * AccessProfile, and commands on a privilege take a PrivilegeItem. Add, edit and the add-door and
 * add-door-group commands each emit a GenericSaveEventArgs per run.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageAccessProfilesViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageAccessProfiles.xaml)
    /// </summary>
    public interface IManageAccessProfilesViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the breadcrumbs.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> Breadcrumbs { get; }

        /// <summary>
        /// A ReactiveUI interaction: the implementation passes a string and the handler the view
        /// registers supplies the bool result.
        /// </summary>
        Interaction<string, bool> ConfirmRemove { get; }

        ReadOnlyObservableCollection<AccessProfile> AccessProfiles { get; }
        string NewAccessProfileName { get; set; }
        bool IsNewAccessProfileFormVisible { get; set; }
        string SearchText { get; set; }

        ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ShowCreateAccessProfile { get; }
        ReactiveCommand<System.Reactive.Unit, GenericSaveEventArgs> AddAccessProfileCommand { get; }
        /// <summary>
        /// Yields a string per run, whereas RemovePrivilegeCommand yields only Unit.
        /// </summary>
        ReactiveCommand<AccessProfile, string> RemoveAccessProfile { get; }
        ReactiveCommand<AccessProfile, GenericSaveEventArgs> EditAccessProfile { get; }
        ReactiveCommand<AccessProfile, GenericSaveEventArgs> ShowAddDoorCommand { get; }
        ReactiveCommand<AccessProfile, GenericSaveEventArgs> ShowAddDoorGroupCommand { get; }
        ReactiveCommand<PrivilegeItem, Unit> RemovePrivilegeCommand { get; }
        /// <summary>
        /// Editing a privilege emits a GenericSaveEventArgs, while navigating to one emits Unit.
        /// </summary>
        ReactiveCommand<PrivilegeItem, GenericSaveEventArgs> EditPrivilegeCommand { get; }
        ReactiveCommand<PrivilegeItem, Unit> NavigateToPrivilegeItemCommand { get; }

        #region IDE Suggested Properties and Methods

        bool HasManagementPermissions { get; }

        #endregion IDE Suggested Properties and Methods
    }
}
