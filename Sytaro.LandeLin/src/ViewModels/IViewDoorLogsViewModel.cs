/*
 * Declares what a door log tab offers its view: audit logs with a flag for more entries, toggles
 * for local time and offset display, an optional date range with apply and clear commands, and
 * commands to refresh, edit a log, load more, load door-specific entries, pull logs remotely,
 * request external events and navigate to a user's credential. ClearLogsAfterPullPrompt sends the
 * view a string and waits for a yes or no answer. Because it is IDisposable, its owner is expected
 * to release it.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UserEntity = Sytaro.Client.Entities.User;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Reactive;
using Splat;
using Sytaro.Core.Enums;
using Sytaro.Core;
using System.Reactive.Threading.Tasks;
using DynamicData;
using System.Collections.Concurrent;
using DynamicData.Binding;
using Newtonsoft.Json;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Views;
using Sytaro.Client.Proxies;
using Serilog;
using System.Collections.ObjectModel;
using System.Security.Policy;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IViewDoorLogsViewModel : IRoutableViewModel, ITabViewModel, IDisposable
    {
        ReadOnlyObservableCollection<AuditLog> AuditLogs { get; }
        bool HasMoreAuditLogs { get; }
        bool EnableVideoIntegration { get; }
        bool ShowLocalTime { get; set; }
        bool ShowTimeZoneOffset { get; set; }
        /// <summary>
        /// Both ends of the range are nullable, so leaving either one unset is a valid state.
        /// </summary>
        DateTime? FilterStartDate { get; set; }
        DateTime? FilterEndDate { get; set; }

        ReactiveCommand<Unit, Unit> ApplyDateFilter {get;}
        ReactiveCommand<Unit, Unit> ClearDateFilter { get; }
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<AuditLog, Unit> EditLogCommand { get; }
        ReactiveCommand<Unit, Unit> LoadMoreAuditLogs { get; }
        ReactiveCommand<Unit, Unit> LoadTopDoorSpecificAudits { get; }
        /// <summary>
        /// This command emits a bool, unlike the other log commands, which emit Unit.
        /// </summary>
        ReactiveCommand<Unit, bool> RemotePullLogs { get; }
        ReactiveCommand<Unit, Unit> RequestExternalEventUpdate { get; }

        /// <summary>
        /// This command takes an int parameter instead of Unit.
        /// </summary>
        ReactiveCommand<int, Unit> ToggleTimeZoneCommand { get; }
        ReactiveCommand<AuditLog, Unit> NavigateToUserCredentialCommand { get; }
        Interaction<string, bool> ClearLogsAfterPullPrompt { get; }
        /// <summary>
        /// This flag has a setter, unlike HasExternalLogs.
        /// </summary>
        bool IsBridgeAvailable { get; set; }
        bool HasExternalLogs { get; }
        /// <summary>
        /// This property has a setter, so the door status view model can be replaced from outside.
        /// </summary>
        DoorStatusViewModel CurrentDoorStatusVM { get;set; }
    }    
}
