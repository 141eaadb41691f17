/*
 * Declares a user audit tab that shows a credential graph. It has a command that produces the
 * graph, the graph it currently holds, and a command that acts on one vertex of the graph.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using QuikGraph;
using Serilog;
using Splat;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Sytaro.LandeLin.Graphing.Models;
using UserEntity = Sytaro.Client.Entities.User;
using Newtonsoft.Json;
using System.Windows;
using Sytaro.LandeLin.Views;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IViewUserAccessAuditNodeViewModel : IRoutableViewModel, ITabViewModel
    {
        /// <summary>
        /// Emits a SytaroGraph, the same type as CredentialGraph.
        /// </summary>
        ReactiveCommand<Unit, SytaroGraph> GetCredentialGraph { get; }
        SytaroGraph CredentialGraph { get; }
        /// <summary>
        /// This command takes a DataVertex parameter and emits Unit, the same shape as the door
        /// audit node view uses.
        /// </summary>
        ReactiveCommand<DataVertex, Unit> NodeEditCommand { get; }
    }
}
