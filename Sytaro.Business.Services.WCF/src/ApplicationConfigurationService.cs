/*
 * Exposes the application's configuration operations by passing each call straight to one
 * ApplicationConfigurationManager held by the service instance. These cover the configuration, the
 * system id, shareable data settings and catalog, the digital ID logo and custom field JSON
 * property edits. No method adds checks, conversion or error handling. Arguments and results pass
 * through unchanged, so validation and exceptions come from the manager.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using System;
using System.Collections.Generic;
using Sytaro.Business.Managers;
using System.ComponentModel.Composition;
using System.ServiceModel;
using Sytaro.Security;
using System.Security.Permissions;

namespace Sytaro.Business.Services.WCF
{
    public class ApplicationConfigurationService : IApplicationConfigurationService
    {
        #region Properties

        /// <summary>
        /// The field initializer creates this manager when the service object is constructed, so
        /// each service instance has its own manager; the empty constructor adds nothing to it.
        /// </summary>
        ApplicationConfigurationManager _applicationConfigurationManager = new ApplicationConfigurationManager();

        #endregion

        #region CTORS

        /// <summary>
        /// CTOR
        /// </summary>
        public ApplicationConfigurationService()
        {

        }
        #endregion ctor

        #region IAPPLICATIONCONFIGURATIONSERVICE

        public SytaroConfiguration GetApplicationConfiguration()
        {
            return _applicationConfigurationManager.GetApplicationConfiguration();
        }

        public Guid GetSystemId()
        {
            return _applicationConfigurationManager.GetSystemId();
        }

        /// <summary>
        /// The result is the manager's return value rather than the argument itself, so callers
        /// take the saved state from what is returned.
        /// </summary>
        public SytaroConfiguration SaveConfiguration(SytaroConfiguration configuration)
        {
            return _applicationConfigurationManager.SaveConfiguration(configuration);
        }

        public ShareableDataSettings GetShareableDataSettings()
        {
            return _applicationConfigurationManager.GetShareableDataSettings();
        }

        public ShareableDataSettings UpdateShareableDataSettings(ShareableDataSettings settings)
        {
            return _applicationConfigurationManager.UpdateShareableDataSettings(settings);
        }

        /// <summary>
        /// requestIds reaches the manager as given, with no null or empty check at this level.
        /// </summary>
        public ShareableDataShareResult ShareShareableDataNow(List<string> requestIds)
        {
            return _applicationConfigurationManager.ShareShareableDataNow(requestIds);
        }

        public List<ShareableDataCatalogItem> GetShareableDataCatalog()
        {
            return _applicationConfigurationManager.GetShareableDataCatalog();
        }

        public Media GetDigitalIdLogo()
        {
            return _applicationConfigurationManager.GetDigitalIdLogo();
        }

        public int UpdateDigitalIdLogo(Media media)
        {
            return _applicationConfigurationManager.UpdateDigitalIdLogo(media);
        }

        /// <summary>
        /// Both custom field JSON edits take a request object and return the manager's
        /// CustomFieldJsonMutationResult without inspecting it.
        /// </summary>
        public Sytaro.Core.Custom.CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(Sytaro.Core.Custom.CustomFieldJsonRenameRequest request)
        {
            return _applicationConfigurationManager.RenameCustomFieldJsonProperty(request);
        }

        public Sytaro.Core.Custom.CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(Sytaro.Core.Custom.CustomFieldJsonRemovePropertyRequest request)
        {
            return _applicationConfigurationManager.RemoveCustomFieldJsonProperty(request);
        }

        #endregion
    }
}
