/*
 * Exposes a titled, disposable, routable page with a header, whose tabs are TabReactiveObject
 * items with one settable selected item.
 */
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ICloudSettingsViewModel: IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }
    }
}
