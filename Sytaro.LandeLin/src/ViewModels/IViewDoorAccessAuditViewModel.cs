/*
 * Declares what a door access audit tab offers its view: the credentials assigned to the door, a
 * command that loads them, commands that navigate to a row's user or credential, and a node view
 * with commands to show and close it.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Graphing.Models;
using DynamicData.Kernel;
using ReactiveUI;
using Serilog;
using Splat;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UserEntity = Sytaro.Client.Entities.User;
using System.Reactive.Threading.Tasks;
using GraphX.Controls;
using Newtonsoft.Json;
using System.Windows.Annotations;
using System.Windows;
using Sytaro.LandeLin.Views;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IViewDoorAccessAuditViewModel : IRoutableViewModel, ITabViewModel
    {
        /// <summary>
        /// This collection holds CredentialAccessAuditDTO items, the same element type that
        /// LoadAssignedCredentials emits.
        /// </summary>
        CustomObservableCollection<CredentialAccessAuditDTO> AssignedCredentials { get; }
        ReactiveCommand<Unit, IEnumerable<CredentialAccessAuditDTO>> LoadAssignedCredentials { get; }
        /// <summary>
        /// This command takes the audit row whose node view should be shown.
        /// </summary>
        ReactiveCommand<CredentialAccessAuditDTO, Unit> ShowNodeView { get; }
        ReactiveCommand<CredentialAccessAuditDTO, Unit> NavigateToUserCommand { get; }
        ReactiveCommand<CredentialAccessAuditDTO, Unit> NavigateToCredentialCommand { get; }        
        ViewDoorAccessAuditNodeViewModel SelectedNodeViewVM {  get; }
        ReactiveCommand<Unit, Unit> CloseNodeView { get; }
    }
}
