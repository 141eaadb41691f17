/*
 * Exposes the cloud and mobile credential settings tab. It holds editable host, ids, token, name,
 * integrator id string, a force-online flag and a revalidation interval in hours. It also has
 * read-only state flags, status text and commands to rebuild and sync, cancel a sync, and get or
 * update MobileCredentialSettings. It is routable, a tab and activatable under ReactiveUI, so an
 * implementation can start and stop work as the view activates.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows.Documents;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ICloudConfigurationViewModel : IRoutableViewModel, ITabViewModel, IActivatableViewModel
    {
        bool IsEnabled { get; set; }
        string Host { get; set; }
        string McAcsId { get; set; }
        string McToken { get; set; }
        string AcsName { get; set; }
        string IntegratorIdString { get; set; }
        bool ForceOnline { get; set; }
        int McRevalidationIntervalHours { get; set; }
        /// <summary>
        /// These state flags have only getters here, so a view can read them but not set them.
        /// </summary>
        bool CanSave { get; }
        bool CanSync { get; }
        bool CanCancelSync { get; }
        bool HasChanges { get; }
        bool IsLoading { get; }
        bool HasLoadingErrors { get; }
        MobileCredentialSettings MobileCredentialSettings { get; }
        MobileCredentialStatus MobileCredentialStatus { get; }
        string MobileCredentialStatusMessage { get; }
        string IssuesMessage { get; }
        /// <summary>
        /// A WPF FlowDocument, which ties this interface to the WPF document types.
        /// </summary>
        FlowDocument IssuesMessageDetails { get; }
        bool HasManagementPermissions { get; }

        ReactiveCommand<Unit, Unit> RebuildAndSyncCommand { get; }
        ReactiveCommand<Unit, Unit> CancelSyncCommand { get; }
        ReactiveCommand<Unit, MobileCredentialSettings> UpdateSettingsCommand { get; }
        ReactiveCommand<Unit, MobileCredentialSettings> GetSettingsCommand { get; }
    }
}
