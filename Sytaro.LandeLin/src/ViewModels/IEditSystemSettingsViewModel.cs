/*
 * Defines the system settings tab. GetApplicationSettings yields a SytaroConfiguration, and
 * Configuration exposes one read-only. SaveCommand yields GenericSaveEventArgs, with
 * SaveConfirmation mapping a string to a bool.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditSystemSettingsViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }
        /// <summary>
        /// Emits the same SytaroConfiguration type that Configuration exposes.
        /// </summary>
        ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; }
        SytaroConfiguration Configuration { get; }
        bool HasManagementPermissions { get; }
    }
}
