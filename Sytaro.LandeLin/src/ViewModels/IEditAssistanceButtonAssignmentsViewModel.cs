/*
 * Exposes the user group assignments of one assistance button configuration. It has a read-only
 * list of assignments, a command to add one, commands to edit or remove a given assignment, a save
 * command yielding GenericSaveEventArgs and a management permission flag.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditAssistanceButtonAssignmentsViewModel : IRoutableViewModel
    {
        string Title { get; }
        AssistanceButtonConfiguration Button { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        /// <summary>
        /// ReadOnlyObservableCollection lets the view watch changes but not add or remove items
        /// itself.
        /// </summary>
        ReadOnlyObservableCollection<UserGroupButtonAssignment> UserGroupAssignments { get; }
        ReactiveCommand<Unit, Unit> AddUserGroupCommand { get; }
        ReactiveCommand<UserGroupButtonAssignment, Unit> EditUserGroupCommand { get; }
        ReactiveCommand<UserGroupButtonAssignment, Unit> RemoveUserGroupCommand { get; }
        bool HasManagementPermissions { get; }
    }
}
