/*
 * Declares a door audit tab that shows a credential graph. It has a command that produces the
 * graph, the graph it currently holds, and a command that acts on one vertex of the graph.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using QuikGraph;
using Serilog;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Sytaro.LandeLin.Graphing.Models;
using UserEntity = Sytaro.Client.Entities.User;
using System.Windows;
using ReactiveUI;
using Splat;
using Newtonsoft.Json;
using Sytaro.LandeLin.Views;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IViewDoorAccessAuditNodeViewModel : IRoutableViewModel, ITabViewModel
    {
        /// <summary>
        /// Emits a SytaroGraph, the same type as CredentialGraph.
        /// </summary>
        ReactiveCommand<Unit, SytaroGraph> GetCredentialGraph { get; }
        SytaroGraph CredentialGraph { get; }
        /// <summary>
        /// This command takes a DataVertex from the graph and emits Unit, so callers learn only
        /// that it completed.
        /// </summary>
        ReactiveCommand<DataVertex, Unit> NodeEditCommand { get; }
    }    
}
