/*
 * Declares what a time schedule screen offers its view: the list of schedules, search text, a form
 * to name and create a new schedule, and commands to reload, create and remove schedules. The
 * ConfirmRemove interaction lets the implementation send the view a string and wait for a yes or
 * no answer.
 */
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IManageTimeSchedulesViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        IEnumerable<string> Breadcrumbs { get; }
        Interaction<string, bool> ConfirmRemove { get; }
        /// <summary>
        /// This collection is read-only, so the view can bind to it and see changes but cannot add
        /// or remove rows.
        /// </summary>
        ReadOnlyObservableCollection<TimeScheduleViewModel> TimeSchedules { get; }
        ReactiveCommand<Unit, Unit> ReloadTimeSchedules { get; }
        ReactiveCommand<Unit, Unit> ToggleNewTimeScheduleForm { get; }
        /// <summary>
        /// This command takes no parameter and emits the TimeSchedule it creates, so subscribers
        /// get the new item itself.
        /// </summary>
        ReactiveCommand<Unit, TimeSchedule> CreateNewTimeSchedule { get; }
        /// <summary>
        /// This command takes the row's view model as its parameter and emits a string.
        /// </summary>
        ReactiveCommand<TimeScheduleViewModel, string> RemoveTimeSchedule { get; }
        string NewTimeScheduleName { get; set; }

        bool IsNewFormVisible { get; set; }

        string SearchText { get; set; }

        bool EnableOrganizations { get; }
    }
}
