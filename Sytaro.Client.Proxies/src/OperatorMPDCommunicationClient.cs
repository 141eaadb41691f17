namespace Sytaro.Client.Proxies;

using Sytaro.Client.Contracts;

using Sytaro.Core.ServiceModel;

using System.ServiceModel;
using System.ServiceModel.Channels;

//Use this OperatorUserClientBase when you want to require credentials to talk with the Sytaro service
public class OperatorMPDCommunicationClient : OperatorUserClientBase<IOperatorMPDCommunicationService>, IOperatorMPDCommunicationService
{
    /// <summary>
    /// Requires an operator credential on every call, unlike clients built without
    /// OperatorUserClientBase.
    /// </summary>
    public OperatorMPDCommunicationClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
        : base(binding, address, securityTokenProvider)
    {
    }

    /// <summary>
    /// An opaque byte exchange; the proxy neither frames nor checks the payload, so both ends must
    /// agree on its format.
    /// </summary>
    public byte[] SendBytes(byte[] bytes)
    {
        return Channel.SendBytes(bytes);
    }
}
