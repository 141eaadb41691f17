/*
 * Implements ICardService by forwarding its three build operations to Channel from
 * OperatorUserClientBase and returning the byte arrays and CardUpdates exactly as received.
 */
using System.Collections.Generic;
using System.Net.Mime;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Security.Identity;
using Sytaro.Core;

namespace Sytaro.Client.Proxies
{
    public class CardClient : OperatorUserClientBase<ICardService>, ICardService
    {
        public CardClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public IEnumerable<CardUpdates> BuildAllActiveCardUpdates()
        {
            return Channel.BuildAllActiveCardUpdates();
        }

        /// <summary>
        /// Returns raw bytes for one credential id, whereas BuildCardUpdates returns a CardUpdates
        /// object for the same id; neither result is inspected or copied here.
        /// </summary>
        public byte[] BuildCard(int credentialId)
        {
            return Channel.BuildCard(credentialId);
        }

        public CardUpdates BuildCardUpdates(int credentialId)
        {
            return Channel.BuildCardUpdates(credentialId);
        }
    }
}
