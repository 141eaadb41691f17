/*
 * Exposes a titled, routable dashboard of tile groups with one selectable group.
 */
using Sytaro.Core.Common;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IDashboardViewModel : IRoutableViewModel
    {
        string Title { get; }
        CustomObservableCollection<DashboardTileGroupViewModel> TileGroups { get; }
        DashboardTileGroupViewModel SelectedItem { get; set; }
    }
}
