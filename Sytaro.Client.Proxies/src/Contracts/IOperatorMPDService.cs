using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IOperatorMPDService : IServiceContract
    {
        [OperationContract]
        IEnumerable<OperatorMPD> GetAllOperatorMPDs();

        [OperationContract]
        OperatorMPD GetOperatorMPD(int operatorMPDId);

        [OperationContract]
        OperatorMPDConnectionInfo GetOperatorMPDConnectionInfo(int operatorMPDId);

        [OperationContract]
        OperatorMPD UpdateOperatorMPD(OperatorMPD operatorMPD);

        [OperationContract]
        OperatorMPD ResetOperatorMPDCodes(int operatorMPDId);

        [OperationContract]
        void DeleteOperatorMPD(int operatorMPDId);

        [OperationContract]
        void DeleteOperatorMPDs(IEnumerable<int> operatorMPDIds);
    }
}
