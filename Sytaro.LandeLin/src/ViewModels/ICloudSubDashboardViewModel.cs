/*
 * Exposes a titled cloud dashboard page with breadcrumb strings, groups of dashboard tiles, a
 * settable selected group and a header.
 */
using Sytaro.Core.Common;
using ReactiveUI;
using System.Collections.Generic;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ICloudSubDashboardViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        IEnumerable<string> Breadcrumbs { get; }
        CustomObservableCollection<DashboardTileGroupViewModel> TileGroups { get; }
        DashboardTileGroupViewModel SelectedItem { get; set; }
    }
}
