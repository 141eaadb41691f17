using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ICardService : IServiceContract
    {
        [OperationContract]
        IEnumerable<CardUpdates> BuildAllActiveCardUpdates();

        [OperationContract]
        byte[] BuildCard(int credentialId);

        [OperationContract]
        CardUpdates BuildCardUpdates(int credentialId);
    }
}
