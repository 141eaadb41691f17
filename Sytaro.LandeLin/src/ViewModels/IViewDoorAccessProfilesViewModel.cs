/*
 * Declares a tab that lists the access profiles assigned to a door. It has a load command and a
 * command that navigates to one profile.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Serilog;
using Splat;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UserEntity = Sytaro.Client.Entities.User;
using System.Reactive.Threading.Tasks;
using Sytaro.Core.Enums;
using GraphX.Controls;
using Sytaro.LandeLin.Graphing.Models;
using DynamicData.Binding;
using Newtonsoft.Json;
using Sytaro.LandeLin.Views;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IViewDoorAccessProfilesViewModel : IRoutableViewModel, ITabViewModel
    {
        CustomObservableCollection<AccessProfile> AssignedAccessProfiles { get; }
        /// <summary>
        /// This command emits a sequence of AccessProfile items, the same element type that
        /// AssignedAccessProfiles holds.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<AccessProfile>> GetAssignedAccessProfilesComand { get; }
        /// <summary>
        /// This command takes the profile to navigate to and emits Unit.
        /// </summary>
        ReactiveCommand<AccessProfile, Unit> NavigateToAccessProfileCommand { get; }        
    }
}
