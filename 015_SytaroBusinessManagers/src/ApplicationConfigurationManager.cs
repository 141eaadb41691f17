using System;
using System.ComponentModel.Composition;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Helpers;
using Sytaro.Core.Localization;
using Sytaro.Core.Utils;
using Sytaro.Repositories;
using Sytaro.Security;
using Sytaro.Security.Identity;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported through MEF as the configuration service; the imported SystemId is set by the
    /// container, not by callers.
    /// </summary>
    [Export(typeof(IApplicationConfigurationService))]
    public class ApplicationConfigurationManager : ManagerBase, IApplicationConfigurationService
    {
        
        public SytaroConfiguration GetApplicationConfiguration()
        {
			return ExecuteFaultHandledOperation(()=> App.Configuration);
        }

        public SytaroConfiguration SaveConfiguration(SytaroConfiguration configuration)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // Copies the incoming values onto the shared App.Configuration instance, so the
                // write and the reply below both use that instance rather than the argument.
                Sytaro.Core.Utils.SimpleMapper.PropertyMap(configuration, App.Configuration);
                App.Configuration.Write();
                // Listeners are told only after Write has persisted the new values.
                ApplicationConfigurationEventManager.Instance.ApplicationConfigurationUpdatedAsync();
                return App.Configuration;
            });
        }

        #region IMPORTS
        [Import("SytaroConfigurationLoader.SystemId")]
        public Guid SystemId { get; set; }
        
        public Guid GetSystemId()
        {
            return SystemId;
        }
        #endregion

        #region DIGITAL ID LOGO
        /// <summary>
        /// The logo media named by the saved digital ID settings' HeaderLogoMediaId; null when none is set.
        /// </summary>
        public Media GetDigitalIdLogo()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var mediaId = SavedHeaderLogoMediaId();
                return mediaId == 0 ? null : new MediaManager().GetMedia(mediaId);
            });
        }

        /// <summary>
        /// Stores the logo in place of the saved one (as a new media when none is saved) and returns its media id,
        /// which the caller puts into the digital ID settings it saves next.
        /// </summary>
        public int UpdateDigitalIdLogo(Media media)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                media.MediaId = SavedHeaderLogoMediaId();
                return new MediaManager().UpdateMedia(media).MediaId;
            });
        }

        private static int SavedHeaderLogoMediaId()
        {
            return JsonConvert.DeserializeObject<Sytaro.Core.DigitalId.DigitalIdSettings>(App.Configuration.DigitalIdSettingsJson ?? string.Empty)?.HeaderLogoMediaId ?? 0;
        }
        #endregion
    }
}
