/*
 * Declares application settings access: reading and saving the SytaroConfiguration, reading the
 * system Guid, managing the DigitalId logo as Media, and renaming or removing custom field JSON
 * properties. ApplicationConfigurationChanged is an IObservable of Unit, so subscribers learn that
 * a change happened but not what changed.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using System.Threading.Tasks;
using System;
using System.Reactive;
using Sytaro.Core.Custom;

namespace Sytaro.LandeLin.Providers
{
    public interface ISettingsProvider
    {
        IObservable<Unit> ApplicationConfigurationChanged { get; }

        Task<SytaroConfiguration> GetApplicationConfigurationAsync();
        SytaroConfiguration GetApplicationConfiguration();

        Task<GenericSaveEventArgs> SaveAsync(SytaroConfiguration configuration);
   
        Task<Guid> GetSystemIdAsync();
        Guid GetSystemId();

        #region DigitalId Branding

        Task<Media> GetDigitalIdLogoAsync();
        Media GetDigitalIdLogo();

        /// <summary>
        /// width and height default to 0, so a call that omits them passes 0 for both.
        /// </summary>
        Task<Media> GetDigitalIdLogoResizedAsync(int width = 0, int height = 0 );
        Media GetDigitalIdLogoResized(int width = 0, int height = 0);

        /// <summary>
        /// Updating the logo returns an int rather than the Media.
        /// </summary>
        Task<int> UpdateDigitalIdLogoAsync(Media media);
        int UpdateDigitalIdLogo(Media media);

        Task DeleteDigitalIdLogoAsync();
        void DeleteDigitalIdLogo();

        #endregion
        #region CustomField JSON

        /// <summary>
        /// Each custom field JSON mutation takes a request object and returns a
        /// CustomFieldJsonMutationResult, in blocking or async form.
        /// </summary>
        Task<CustomFieldJsonMutationResult> RenameCustomFieldJsonPropertyAsync(CustomFieldJsonRenameRequest request);

        CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request);

        Task<CustomFieldJsonMutationResult> RemoveCustomFieldJsonPropertyAsync(CustomFieldJsonRemovePropertyRequest request);

        CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request);
        #endregion
    }
}
