using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Communication.MibeVik.Models;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// Server side only: the view models sent to the cloud and the Switch Tech gateway.
    /// </summary>
    [ServiceContract]
    public interface IAcsTransportDataService
    {
        [OperationContract]
        Task<List<AcsDoorViewModel>> GetTransportDoorVmsAsync();

        [OperationContract]
        Task<List<AcsExternalCredentialViewModel>> GetTransportCredentialVmsAsync(IEnumerable<int> doorIdFilter);

        [OperationContract]
        Task<List<AcsPrivilegeViewModel>> GetTransportPrivilegeListAsync(IEnumerable<int> credentialIds, IEnumerable<int> doorIds);

        [OperationContract]
        Task<List<AcsCalendarViewModel>> GetTransportCalendarsListAsync(IEnumerable<int> calendarIdFilter = null);

        [OperationContract]
        Task<List<AcsTimeScheduleViewModel>> GetTransportTimeScheduleListAsync(IEnumerable<int> idFilter = null);

        [OperationContract]
        Task<List<AcsExternalBlockListViewModel>> GetTransportBlockListedCredentialsAsync(IEnumerable<int> doorIdFilter);

        [OperationContract]
        IEnumerable<int> GetTransportActiveBlacklistedCredentialIdsForDoor(int doorId);
    }
}
