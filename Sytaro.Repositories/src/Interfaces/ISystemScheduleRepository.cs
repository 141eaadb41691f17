/*
 * Repository contract for SystemSchedule records, built on IRemovableDataRepository. Reads return
 * schedules with audit pull filters, either all of them or one by id, plus an external-id lookup.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface ISystemScheduleRepository : IRemovableDataRepository<SystemSchedule>
    {
        IEnumerable<SystemSchedule> GetAllSystemSchedulesWithAuditPullFilters();
        SystemSchedule GetSystemScheduleWithAuditPullFilters(int systemScheduleId);

        SystemSchedule GetByExternalId(string externalId);
    }
}
