/*
 * Exposes pending controllers with one command that enables a given controller.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.ObjectModel;
    using Sytaro.Client.Entities;
    using ReactiveUI;
    using System.Reactive;

    public interface IManagePendingControllersViewModel : IRoutableViewModel
    {
        ReadOnlyObservableCollection<Controller> PendingControllers { get; }

        #region Commands
        /// <summary>
        /// Takes the controller to enable as its parameter and yields Unit.
        /// </summary>
        ReactiveCommand<Controller, Unit> EnableController { get; }
        #endregion
    }
}
