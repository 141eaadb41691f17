/*
 * Defines the contract for an operator list with search, a read-only selection and commands to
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

    public interface IManageOperatorsViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        Interaction<string, bool> ConfirmRemove { get; }

        IAttachedSelector Selector { get; }
        string SearchText { get; set; }

        ReadOnlyObservableCollection<Operator> Operators { get; }

        ReadOnlyObservableCollection<Operator> SelectedOperators { get; }

        #region Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> NewOperatorCommand { get; }
        ReactiveCommand<Operator, Unit> EditOperatorCommand { get; }
        /// <summary>
        /// Takes the operator to remove and yields a string, in the same shape as the other
        /// single-remove commands.
        /// </summary>
        ReactiveCommand<Operator, string> RemoveOperatorCommand { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }
        #endregion
    }
}
