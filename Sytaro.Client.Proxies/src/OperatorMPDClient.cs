/*
 * Forwards the OperatorMPD operations of IOperatorMPDService to the base class's Channel, one call
 * per method, with arguments and results passed through unchanged.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;

using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

public class OperatorMPDClient : OperatorUserClientBase<IOperatorMPDService>, IOperatorMPDService
{
    public OperatorMPDClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
        : base(binding, address, securityTokenProvider)
    {
    }

    public IEnumerable<OperatorMPD> GetAllOperatorMPDs()
    {
        return Channel.GetAllOperatorMPDs();
    }

    public OperatorMPD GetOperatorMPD(int operatorMPDId)
    {
        return Channel.GetOperatorMPD(operatorMPDId);
    }

    public OperatorMPDConnectionInfo GetOperatorMPDConnectionInfo(int operatorMPDId)
    {
        return Channel.GetOperatorMPDConnectionInfo(operatorMPDId);
    }

    public OperatorMPD UpdateOperatorMPD(OperatorMPD operatorMPD)
    {
        return Channel.UpdateOperatorMPD(operatorMPD);
    }

    /// <summary>
    /// Returns an OperatorMPD from the service after the reset, so the caller can use it without a
    /// separate GetOperatorMPD call.
    /// </summary>
    public OperatorMPD ResetOperatorMPDCodes(int operatorMPDId)
    {
        return Channel.ResetOperatorMPDCodes(operatorMPDId);
    }

    public void DeleteOperatorMPD(int operatorMPDId)
    {
        Channel.DeleteOperatorMPD(operatorMPDId);
    }

    /// <summary>
    /// Deletes several in one channel call, while DeleteOperatorMPD above takes a single id; an
    /// empty id list is forwarded without a local check.
    /// </summary>
    public void DeleteOperatorMPDs(IEnumerable<int> operatorMPDIds)
    {
        Channel.DeleteOperatorMPDs(operatorMPDIds);
    }
}
