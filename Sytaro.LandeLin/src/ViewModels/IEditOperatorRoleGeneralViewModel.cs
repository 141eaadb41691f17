/*
 * Defines the general tab for editing an OperatorRole, with a title, a SaveCommand yielding
 * GenericSaveEventArgs, and a read-only HasManagementPermissions flag.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorRoleGeneralViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        OperatorRole OperatorRole { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }
    }
}
