/*
 * Defines the tabbed container for editing an OperatorMPD: tab items with a selected tab, a header
 * through IContainsHeader, and a settable SaveCommand yielding GenericSaveEventArgs.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorMPDViewModel : IRoutableViewModel, IEnableLogger, IContainsHeader
    {
        OperatorMPD OperatorMPD { get; }
        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
    }
}
