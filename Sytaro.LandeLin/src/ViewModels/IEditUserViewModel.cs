/*
 * Defines the tabbed container for editing a User: the User itself, a title, tab items with a
 * selected tab, a settable SaveCommand yielding GenericSaveEventArgs, and a read-only management
 * flag.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditUserViewModel : IRoutableViewModel, IEnableLogger, IContainsHeader
    {
        string Title { get; }
        User User { get; }
        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }
    }
}
