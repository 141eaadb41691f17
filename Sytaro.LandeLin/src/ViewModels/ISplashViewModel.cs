/*
 * Exposes read-only state for a startup screen: the title, server info text, an error flag, a
 * completion flag and the server status, plus a command that fetches the server status and one
 * that shows configuration.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Sytaro.Core;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using Sytaro.Client.Proxies;
using System.Reactive;
using System.Windows;
using Sytaro.Core.Enums;
using Newtonsoft.Json;
using Sytaro.Client.Entities;
using Sytaro.Security;
using MahApps.Metro.IconPacks;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ISplashViewModel
    {
        string Title { get; }
        string ServerInfo { get; }
        bool ServerHasError { get; }
        bool StartupComplete { get; }
        /// <summary>
        /// This command emits a ServerStatus object, while the ServerStatus property has the type
        /// ServerStatusType.
        /// </summary>
        ReactiveCommand<Unit, ServerStatus> GetServerStatusCommand { get; }
        ReactiveCommand<Unit, Unit> ShowConfigurationScreen { get; }
        ServerStatusType ServerStatus { get; }
    }
}
