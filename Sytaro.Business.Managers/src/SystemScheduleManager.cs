using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// The system schedules (when jobs such as audit pulls run, as cron expressions) and the audit
    /// pull filters of a schedule. Every change is announced, so the job scheduler plans anew.
    /// </summary>
    [Export(typeof(ISystemScheduleService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class SystemScheduleManager : ManagerBase, ISystemScheduleService
    {
        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;

        public SystemScheduleManager()
        {
        }

        public SystemScheduleManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory, IDataRepositoryFactory dataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public IEnumerable<SystemSchedule> GetAllSystemSchedules()
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<ISystemScheduleRepository>().GetAllSystemSchedulesWithAuditPullFilters().ToList());
        }

        /// <summary>
        /// The schedule with its audit pull filters; null when there is none with that id.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public SystemSchedule GetSystemSchedule(int systemScheduleId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<ISystemScheduleRepository>().GetSystemScheduleWithAuditPullFilters(systemScheduleId));
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public IEnumerable<SystemSchedule> GetSystemSchedulesByScheduleType(SystemScheduleType systemScheduleType)
        {
            return ExecuteFaultHandledOperation(() =>
                GetAllSystemSchedules().Where(x => x.SystemScheduleType == systemScheduleType).ToList());
        }

        /// <summary>
        /// Adds the schedule when its id is 0, else saves it (its filters are saved on their own).
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "update")]
        public SystemSchedule UpdateSystemSchedule(SystemSchedule systemSchedule)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ISystemScheduleRepository>();
                if (String.IsNullOrWhiteSpace(systemSchedule.ExternalId))
                {
                    systemSchedule.ExternalId = Guid.NewGuid().ToString();
                }

                systemSchedule.AuditPullScheduleFilters = null;
                var saved = systemSchedule.SystemScheduleId == 0 ? repository.Add(systemSchedule) : repository.Update(systemSchedule);
                SystemScheduleEventManager.Instance.SystemScheduleChangedAsync();
                return saved;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "delete")]
        public bool RemoveSystemSchedule(int systemScheduleId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ISystemScheduleRepository>();
                if (repository.Get(systemScheduleId) == null)
                {
                    return false;
                }
                repository.Remove(systemScheduleId);
                SystemScheduleEventManager.Instance.SystemScheduleChangedAsync();
                return true;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public IEnumerable<AuditPullScheduleFilter> GetAuditPullScheduleFilters(int systemScheduleId)
        {
            return ExecuteFaultHandledOperation(() =>
                GetAllAuditPullScheduleFilters().Where(x => x.SystemScheduleId == systemScheduleId).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "read")]
        public IEnumerable<AuditPullScheduleFilter> GetAllAuditPullScheduleFilters()
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IAuditPullScheduleFilterRepository>().Get().ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "update")]
        public AuditPullScheduleFilter SaveAuditPullScheduleFilter(AuditPullScheduleFilter auditPullScheduleFilter)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditPullScheduleFilterRepository>();
                auditPullScheduleFilter.SystemSchedule = null;
                var saved = auditPullScheduleFilter.AuditPullScheduleFilterId == 0
                    ? repository.Add(auditPullScheduleFilter)
                    : repository.Update(auditPullScheduleFilter);
                SystemScheduleEventManager.Instance.SystemScheduleChangedAsync();
                return saved;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "settingsmanagement", Operation = "delete")]
        public bool DeleteAuditPullScheduleFilter(int auditPullScheduleId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditPullScheduleFilterRepository>();
                if (repository.Get(auditPullScheduleId) == null)
                {
                    return false;
                }
                repository.Delete(auditPullScheduleId);
                SystemScheduleEventManager.Instance.SystemScheduleChangedAsync();
                return true;
            });
        }
    }
}
