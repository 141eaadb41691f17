using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using System;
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

        public SytaroConfiguration SaveConfiguration(SytaroConfiguration configuration)
        {
            return _applicationConfigurationManager.SaveConfiguration(configuration);
        }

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
