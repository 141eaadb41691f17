/*
 * Defines the contract for an operator role list with a read-only selection and commands to
 * refresh, create, edit, remove and clear the selection. Removal is confirmed through the
 * ConfirmRemove interaction.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using Sytaro.Client.Entities;
    using ReactiveUI;
    using System.Reactive;

    public interface IManageOperatorRolesViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        
        IEnumerable<string> Breadcrumbs { get; }

        Interaction<string, bool> ConfirmRemove { get; }

        IAttachedSelector Selector { get; }

        ReadOnlyObservableCollection<OperatorRole> OperatorRoles { get; }

        ReadOnlyObservableCollection<OperatorRole> SelectedOperatorRoles { get; }

        #region Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> NewOperatorRoleCommand { get; }
        ReactiveCommand<OperatorRole, Unit> EditOperatorRoleCommand { get; }
        /// <summary>
        /// Takes the role to remove and yields one string.
        /// </summary>
        ReactiveCommand<OperatorRole, string> RemoveOperatorRoleCommand { get; }
        /// <summary>
        /// Clears the selection held in SelectedOperatorRoles and takes no parameter.
        /// </summary>
        ReactiveCommand<Unit, Unit> DeselectAll { get; }
        #endregion
    }
}
