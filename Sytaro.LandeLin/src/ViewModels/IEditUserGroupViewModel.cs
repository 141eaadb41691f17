/*
 * Defines the tabbed container for editing a user group: a title, a read-only tab list, a selected
 * tab, and a settable SaveCommand.
 */
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditUserGroupViewModel : IRoutableViewModel, IEnableLogger, IContainsHeader
    {
        string Title { get; }
        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
    }
}
