/*
 * Exposes the general settings of one assistance button configuration. It has a save command with
 * a confirmation Interaction, a read-only list of organizations with a flag to enable them, and
 * flags for management permission and editability.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditAssistanceButtonGeneralViewModel : IRoutableViewModel
    {
        string Title { get; }
        AssistanceButtonConfiguration ButtonConfiguration { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        /// <summary>
        /// The view's handler answers the string message with a bool.
        /// </summary>
        Interaction<string, bool> SaveConfirmation { get; }
        ReadOnlyObservableCollection<Organization> AvailableOrganizations { get; }
        bool EnableOrganizations { get; }
        bool HasManagementPermissions { get; }
        bool IsEditable { get; }
    }
}
