/*
 * Declares what a global lockdown screen binds to: routing and header support from its base
 * interfaces, a title and breadcrumbs, and the online doors as a read-only observable list. It
 * also has commands to start a lockdown, cancel it, and fetch door state notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using System.Reactive.Linq;
using Serilog;
using Sytaro.LandeLin.Support;
using DynamicData.Binding;
using System.Windows;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IGlobalLockdownViewModel : IRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        ReadOnlyObservableCollection<SimpleDoorViewModel> OnlineDoorVMs { get; }

        ReactiveCommand<Unit, Unit> GlobalLockdownCommand { get; }

        ReactiveCommand<Unit, Unit> CancelGlobalLockdownCommand { get; }

        /// <summary>
        /// Takes no parameter and emits the notifications as one enumerable each time it runs.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; }
    }
}
