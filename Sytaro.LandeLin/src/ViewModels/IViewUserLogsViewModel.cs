using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The audit log tab of a user: the user's log entries, paged and filtered by date.
    /// </summary>
    public interface IViewUserLogsViewModel : IRoutableViewModel, ITabViewModel, IActivatableViewModel
    {
        ReadOnlyObservableCollection<AuditLog> AuditLogs { get; }
        Dictionary<int, string> CredentialNameCache { get; set; }
        bool EnableVideoIntegration { get; set; }
        bool ShowLocalTime { get; set; }
        bool ShowTimeZoneOffset { get; set; }
        DateTime? FilterStartDate { get; set; }
        DateTime? FilterEndDate { get; set; }

        ReactiveCommand<Unit, Unit> ApplyDateFilter { get; }
        ReactiveCommand<Unit, Unit> ClearDateFilter { get; }
        ReactiveCommand<Unit, Unit> LoadMoreAuditLogs { get; }
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
    }
}
