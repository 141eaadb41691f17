/*
 * Defines the screen that assigns roles to an Operator. Assigned roles are read-only strings,
 * while the available roles are key/value pairs. AddRoleToOperator takes a pair and
 * RemoveRoleFromOperator takes a string, and each returns a GenericResult.
 */
using Sytaro.Client.Entities;
using Sytaro.Core;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorRolesViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        Operator Operator { get; }
        ReadOnlyObservableCollection<string> AssignedRoles { get; }
        ReadOnlyObservableCollection<SimpleKeyValuePair> Roles { get; }
        ReactiveCommand<string, GenericResult> RemoveRoleFromOperator { get; }
        ReactiveCommand<SimpleKeyValuePair, GenericResult> AddRoleToOperator { get; }

        /// <summary>
        /// Both the administrator flag and its message are read-only.
        /// </summary>
        bool IsAdministratorUser { get; }
        string AdminUserMessage { get; }

        SimpleKeyValuePair SelectedRole { get; set; }
    }
}
