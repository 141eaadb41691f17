/*
 * Declares what one door's controls offer their view: commands to quick-unlock, toggle, lock down,
 * cancel a lockdown and read the lock state, each with a matching Can flag, plus online and
 * connectivity flags and nested status view models. ConfirmLockdown sends the view a string and
 * waits for a yes or no answer.
 */
using System.Reactive.Linq;
using ReactiveUI;
using Sytaro.Core;
using Splat;
using System.Reactive.Threading.Tasks;
using System.Reactive;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Enums;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ISimpleDoorViewModel
    {
        ReactiveCommand<Unit, Unit> QuickUnlockOnlineDoorCommand { get; }
        ReactiveCommand<Unit, Unit> ToggleOnlineDoorCommand { get; }
        /// <summary>
        /// This command takes a bool parameter, as does CancelLockdownOnlineDoorCommand; the other
        /// door commands take Unit.
        /// </summary>
        ReactiveCommand<bool, Unit> LockdownOnlineDoorCommand { get; }
        Interaction<string, bool> ConfirmLockdown { get; }
        ReactiveCommand<bool, Unit> CancelLockdownOnlineDoorCommand { get; }
        ReactiveCommand<Unit, Unit> GetLockStateCommand { get; }

        SimpleDoor SimpleDoor { get; }

        DoorStatusViewModel CurrentDoorStatusVM { get; }
        ReaderCommStatusViewModel CurrentReaderCommStatusVM { get; }

        bool CanQuickUnlock { get; }
        bool CanToggle { get; }
        bool CanLockdown { get; }
        bool CanCancelLockdown { get; }
        bool CanGetLockState { get; }
        bool IsOnline { get; }
        bool IsOnlineAndConnectable { get; }
        bool IsOnlineAndConnectableViaBridge { get; }
    }
}
