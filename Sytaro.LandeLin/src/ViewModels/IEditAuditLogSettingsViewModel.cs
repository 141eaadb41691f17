using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditAuditLogSettingsViewModel : IRoutableViewModel
    {
        string Title { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        Interaction<string, bool> SaveConfirmation { get; }
        /// <summary>
        /// Loads a SytaroConfiguration, the same type as Configuration, so its result can fill
        /// that property.
        /// </summary>
        ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; }
        SytaroConfiguration Configuration { get; }
        bool HasManagementPermissions { get; }
    }
}
