using System.Collections.Generic;
using System.Reactive;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The access audit tab of a user: the doors the user's credentials open, with a graph of one credential.
    /// </summary>
    public interface IViewUserAccessAuditViewModel : IRoutableViewModel, ITabViewModel
    {
        CustomObservableCollection<DoorAccessAuditDTO> DoorAccessAuditItems { get; set; }
        ViewUserAccessAuditNodeViewModel SelectedNodeViewVM { get; set; }

        ReactiveCommand<Unit, IEnumerable<DoorAccessAuditDTO>> LoadDoorAccessAuditItems { get; }
        ReactiveCommand<Unit, Unit> CloseNodeView { get; }
    }
}
