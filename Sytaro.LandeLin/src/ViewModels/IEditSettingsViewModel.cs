/*
 * Defines the tabbed settings container. Unlike the other interfaces here, it extends
 * IDisposableRoutableViewModel. It exposes separate read and management permission flags alongside
 * a get-only SaveCommand.
 */
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditSettingsViewModel : IDisposableRoutableViewModel, IEnableLogger, IContainsHeader
    {
        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }
        bool HasManagementPermissions { get; }
        bool HasReadPermissions { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
    }
}
