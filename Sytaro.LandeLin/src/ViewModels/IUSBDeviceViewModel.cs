/*
 * Exposes the state of a USB device panel: a title, the view model for the last credential, a
 * connection flag and a settable popped-out flag.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Support;
using System.Reactive;
using Sytaro.Client.Proxies;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Views;
using ZXing;
using Sytaro.Core.Enums;
using System.Timers;
using Sytaro.Core;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IUSBDeviceViewModel
    {
        string Title { get; }
        CredentialViewModel LastCredentialViewModel {get;}
        bool USBConnected { get; }
        /// <summary>
        /// This is the only member with a setter, so the view can write the value back.
        /// </summary>
        bool PoppedOut { get; set; }
    }
}
