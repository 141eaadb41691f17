/*
 * Defines an operator editor's general tab: the Operator, a nested password-setting view model,
 * validity flags for first, last and user names, and a role chosen from AvailableRoles.
 * SaveCommand yields GenericSaveEventArgs, and SaveConfirmation maps a string to a bool.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorGeneralViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        Operator Operator { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ISetOperatorPasswordViewModel SetPasswordVM { get; }
        bool HasValidFirstName { get; }
        bool HasValidLastName { get; }
        bool HasValidUserName { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }
        bool HasManagementPermissions { get; }
        List<SimpleKeyValuePair> AvailableRoles { get; }
        SimpleKeyValuePair SelectedRole { get; set; }

    }
}
