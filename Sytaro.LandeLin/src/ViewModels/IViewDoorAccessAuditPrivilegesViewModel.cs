using ReactiveUI;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The access privileges tab of a door's access audit.
    /// </summary>
    public interface IViewDoorAccessAuditPrivilegesViewModel : IRoutableViewModel, ITabViewModel
    {
    }
}
