using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ISystemScheduleService : IServiceContract
    {
        [OperationContract]
        IEnumerable<SystemSchedule> GetAllSystemSchedules();

        [OperationContract]
        IEnumerable<AuditPullScheduleFilter> GetAuditPullScheduleFilters(int systemScheduleId);

        [OperationContract]
        IEnumerable<AuditPullScheduleFilter> GetAllAuditPullScheduleFilters();

        [OperationContract]
        SystemSchedule GetSystemSchedule(int systemScheduleId);

        [OperationContract]
        IEnumerable<SystemSchedule> GetSystemSchedulesByScheduleType(SystemScheduleType systemScheduleType);

        [OperationContract]
        bool DeleteAuditPullScheduleFilter(int auditPullScheduleId);

        [OperationContract]
        bool RemoveSystemSchedule(int systemScheduleId);

        [OperationContract]
        AuditPullScheduleFilter SaveAuditPullScheduleFilter(AuditPullScheduleFilter auditPullScheduleFilter);

        [OperationContract]
        SystemSchedule UpdateSystemSchedule(SystemSchedule systemSchedule);
    }
}
