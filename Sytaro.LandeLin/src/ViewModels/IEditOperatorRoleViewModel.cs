/*
 * Defines the tabbed container for editing an operator role. Both SaveCommand and TabItems have
 * setters, so either instance can be replaced after construction.
 */
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorRoleViewModel : IRoutableViewModel, IEnableLogger, IContainsHeader
    {
        string Title { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        CustomObservableCollection<TabReactiveObject> TabItems { get; set; }
        TabReactiveObject SelectedItem { get; set; }
    }
}
