using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Core.Common;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IBeaconService
    {
        [OperationContract]
        IEnumerable<BeaconInfo> GetPendingBeaconInfos();

        [OperationContract]
        void AllowResponseForAddress(string address);

        [OperationContract]
        void AllowSendIdentifyForAddress(string address);
    }
}
