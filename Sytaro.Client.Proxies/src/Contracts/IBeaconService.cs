using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IBeaconService : IServiceContract
    {
        [OperationContract]
        IEnumerable<BeaconInfo> GetPendingBeaconInfos();

        [OperationContract]
        IEnumerable<BeaconInfo> GetReBeaconInfos();

        [OperationContract]
        void AllowResponseForAddress(string address);

        [OperationContract]
        void AllowSendIdentifyForAddress(string address);
    }
}
