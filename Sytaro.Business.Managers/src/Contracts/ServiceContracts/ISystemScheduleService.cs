using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ISystemScheduleService
    {
        [OperationContract]
        IEnumerable<SystemSchedule> GetAllSystemSchedules();

        [OperationContract]
        SystemSchedule GetSystemSchedule(int systemScheduleId);

        [OperationContract]
        IEnumerable<SystemSchedule> GetSystemSchedulesByScheduleType(SystemScheduleType systemScheduleType);

        [OperationContract]
        SystemSchedule UpdateSystemSchedule(SystemSchedule systemSchedule);

        [OperationContract]
        bool RemoveSystemSchedule(int systemScheduleId);

        [OperationContract]
        IEnumerable<AuditPullScheduleFilter> GetAuditPullScheduleFilters(int systemScheduleId);

        [OperationContract]
        IEnumerable<AuditPullScheduleFilter> GetAllAuditPullScheduleFilters();

        [OperationContract]
        AuditPullScheduleFilter SaveAuditPullScheduleFilter(AuditPullScheduleFilter auditPullScheduleFilter);

        [OperationContract]
        bool DeleteAuditPullScheduleFilter(int auditPullScheduleId);
    }
}
