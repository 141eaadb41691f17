using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IOperatorMPDService
    {
        [OperationContract]
        IEnumerable<OperatorMPD> GetAllOperatorMPDs();

        [OperationContract]
        OperatorMPD GetOperatorMPD(int operatorMPDId);

        [OperationContract]
        OperatorMPD GetOperatorMPDByComCode(string comCode);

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
