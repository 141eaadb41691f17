/*
 * Implements IApplicationConfigurationService by forwarding every call to Channel from
 * OperatorUserClientBase, with arguments passed unchanged and results returned exactly as
 * received. The class keeps no state between calls and catches nothing, so faults raised by
 * Channel surface to the caller.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{    
    public class ApplicationConfigurationClient : OperatorUserClientBase<IApplicationConfigurationService>, IApplicationConfigurationService
    {
        public ApplicationConfigurationClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public SytaroConfiguration GetApplicationConfiguration()
        {
            return Channel.GetApplicationConfiguration();
        }

        /// <summary>
        /// The configuration handed back is the one Channel returns; this method does nothing to
        /// the argument itself.
        /// </summary>
        public SytaroConfiguration SaveConfiguration(SytaroConfiguration configuration)
        {
            return Channel.SaveConfiguration(configuration);
        }

        public Guid GetSystemId()
        {
            return Channel.GetSystemId();
        }

        public Media GetDigitalIdLogo()
        {
            return Channel.GetDigitalIdLogo();
        }
        
        /// <summary>
        /// Both size arguments default to 0 and are sent as given, so a call with no arguments
        /// transmits width 0 and height 0, and any meaning of 0 is left to the implementation
        /// behind Channel.
        /// </summary>
        public Media GetDigitalIdLogoResized(int width = 0, int height = 0)
        {
            return Channel.GetDigitalIdLogoResized(width, height);
        }

        public int UpdateDigitalIdLogo(Media media)
        {
            return Channel.UpdateDigitalIdLogo(media);
        }

        public void DeleteDigitalIdLogo()
        {
            Channel.DeleteDigitalIdLogo();
        }

        /// <summary>
        /// Both custom field operations take a request object and return a
        /// CustomFieldJsonMutationResult straight from Channel, and neither request is inspected
        /// here.
        /// </summary>
        public CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request)
        {
            return Channel.RenameCustomFieldJsonProperty(request);
        }

        public CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request)
        {
            return Channel.RemoveCustomFieldJsonProperty(request);
        }

        public ShareableDataSettings GetShareableDataSettings()
        {
            return Channel.GetShareableDataSettings();
        }

        public ShareableDataSettings UpdateShareableDataSettings(ShareableDataSettings settings)
        {
            return Channel.UpdateShareableDataSettings(settings);
        }

        /// <summary>
        /// The requestIds list goes to Channel as is, without being copied or checked for null, so
        /// an empty or null list is forwarded unchanged.
        /// </summary>
        public ShareableDataShareResult ShareShareableDataNow(List<string> requestIds)
        {
            return Channel.ShareShareableDataNow(requestIds);
        }

        public List<ShareableDataCatalogItem> GetShareableDataCatalog()
        {
            return Channel.GetShareableDataCatalog();
        }
    }
}
