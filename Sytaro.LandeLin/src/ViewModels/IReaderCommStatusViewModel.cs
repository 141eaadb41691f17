/*
 * Exposes read-only state for a reader communication indicator: whether it is online, its door,
 * whether a reset is allowed, and the reset command.
 */
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Runtime.InteropServices.ComTypes;
using Sytaro.Client.Proxies;
using Sytaro.LandeLin.Support;
using System.Reactive.Linq;
using System.Reactive;
using Newtonsoft.Json;
using MahApps.Metro.IconPacks;
using System.Reactive.Threading.Tasks;
using System.Windows.Media.Animation;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IReaderCommStatusViewModel
    {
        bool IsOnline { get; }
        SimpleDoor SimpleDoor { get; }
        bool CanReset { get; }
        /// <summary>
        /// Because this command takes and emits Unit, callers learn only that it completed or
        /// failed.
        /// </summary>
        ReactiveCommand<Unit, Unit> ResetReaderCommsCommand { get; }
    }
}
