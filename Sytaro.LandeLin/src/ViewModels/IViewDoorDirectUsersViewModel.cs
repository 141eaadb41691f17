using ReactiveUI;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The tab of the users with a direct privilege on a door.
    /// </summary>
    public interface IViewDoorDirectUsersViewModel : IRoutableViewModel, ITabViewModel
    {
    }
}
