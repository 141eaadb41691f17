/*
 * Runs as a Quartz job that, for one audit-pull schedule, works out which doors the schedule
 * covers. For each of those doors whose cached advertisement is marked configured and reports an
 * audit category the schedule asks about, it queues a remote pull-logs command. Execute reads the
 * schedule id from the job data map and hands it to CheckAndTriggerAuditPull. That method loads
 * the schedule, expands each of its filters into doors through GetSchedulesDoorList, and tests
 * each door against the advertisement cache. A door is skipped when it is null, has no cache
 * entry, or already has a queued pull-logs message, so repeated firings do not stack commands.
 * Exceptions raised during a run are logged by Execute and not passed back to Quartz.
 */
using Quartz;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using System.ComponentModel.Composition;
using System;
using Sytaro.Core.Contracts;
using Sytaro.Repositories.Interfaces;
using System.Linq;
using System.Collections.Generic;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Common.Server;
using Sytaro.Core.Context;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Communication.Common.Server.Cache;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported as an IJob under its full type name as the contract name, so the container resolves
    /// it by that string rather than by type alone.
    /// </summary>
    [Export("Sytaro.Business.Managers.AuditPullJob", typeof(IJob))]
    public class AuditPullJob : IJob, ILoggable
    {
        [Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory;

        [Import]
        private IControllerCommandQueueManager _controllerCommandQueueManager;

        [Import]
        private IAdvertisementDataContextCache _advertisementDataContextCache;

        [Import]
        private ISystemScheduleService _schedulerManager;

        [Import]
        private JobSchedulerService _jobSchedulerService;

        /// <summary>
        /// Attached to every pull-logs command this job queues, marking the command as coming from
        /// a system-scheduled source.
        /// </summary>
        private readonly ISourceContext _sourceContext = new SourceContext()
        {
            Name = "",
            ContextType = Core.Context.ContextType.SystemScheduled
        };

        public AuditPullJob()
        {
        }

        /// <summary>
        /// Returns an already completed task because all the work runs synchronously. Any exception
        /// is caught and logged, so Quartz never sees this job fail.
        /// </summary>
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                // GetInt throws when the key is missing or cannot be converted, and the catch
                // below turns that into an error log for the run.
                int scheduleId = context.JobDetail.JobDataMap.GetInt("scheduleId");
                Console.WriteLine("AuditPullJob is executing.");
                CheckAndTriggerAuditPull(scheduleId);
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Error executing AuditPullJob: " + e.Message));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Turns one filter into doors: a single door by id, or every door in the group, location
        /// or organization with that id. The Door case adds whatever Get returns, which is why the
        /// caller skips null entries. An unhandled item type logs a warning and yields an empty
        /// list, so that filter queues nothing.
        /// </summary>
        private List<Door> GetSchedulesDoorList(AuditPullScheduleFilter schedule, IDoorRepository doorRepository)
        {
            List<Door> doorList = new List<Door>();
            switch (schedule.AuditPullItemType)
            {
                case Core.Enums.AuditPullItemType.Door:
                    doorList.Add(doorRepository.Get(schedule.SelectedItemId));
                    break;
                case Core.Enums.AuditPullItemType.DoorGroup:
                    doorList.AddRange(doorRepository.GetDoorsByDoorGroup(schedule.SelectedItemId));
                    break;
                case Core.Enums.AuditPullItemType.Location:
                    doorList.AddRange(doorRepository.GetDoorsByLocation(schedule.SelectedItemId));
                    break;
                case Core.Enums.AuditPullItemType.Organization:
                    doorList.AddRange(doorRepository.GetDoorsByOrganization(schedule.SelectedItemId));
                    break;

                default:
                    this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Audit Schedule Item Type not handled {0}", schedule.AuditPullItemType)));
                    break;
            }

            return doorList;
        }
        private void CheckAndTriggerAuditPull(int scheduleId)
        {
            var now = DateTime.Now;
            // When the import left this field empty, the service is built from the imported
            // schedule service and kept in the field for the rest of this instance's life.
            if (_jobSchedulerService == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, " _jobSchedulerService import failed! "));
                _jobSchedulerService = new JobSchedulerService(_schedulerManager);
            }

            var schedule = _jobSchedulerService.GetSchedule(scheduleId);
            // An unknown schedule id ends the run after one error log; no doors are checked.
            if (schedule == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Schedule not found for Schedule Id {scheduleId}"));
                return;
            }

            // One repository instance serves every filter of the schedule.
            var doorRepo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            foreach (var auditPullScheduleFilter in schedule.AuditPullScheduleFilters)
            {
                var systemSchedule = auditPullScheduleFilter.SystemSchedule;


                var doorList = GetSchedulesDoorList(auditPullScheduleFilter, doorRepo);
                foreach (var door in doorList)
                {

                    if (door == null)
                    {
                        continue;
                    }

                    // Linear scan of the cache; the first entry for the door wins. A door with no
                    // advertisement cached is skipped, since there is no audit state to test.
                    var doorAdv = _advertisementDataContextCache.Cache.FirstOrDefault(x => x.DoorId == door.DoorId);

                    if (doorAdv == null)
                    {
                        continue;
                    }

                    {
                        // The door must be configured, and at least one category must be both
                        // requested by the filter and reported by the door. For example, a filter
                        // with only CheckAccessDeniedAudit set pulls from a configured door with
                        // HasAccessDeniedAudit true, but not from one reporting only
                        // HasDoorAlertAudit. A filter with no Check flags set never pulls.
                        var needsAuditPull = doorAdv.Data.Value.Configured && (
                             (auditPullScheduleFilter.CheckAnyAudit && doorAdv.Data.Value.HasAnyAudit) ||
                             (auditPullScheduleFilter.CheckAccessDeniedAudit && doorAdv.Data.Value.HasAccessDeniedAudit) ||
                             (auditPullScheduleFilter.CheckKeyOverrideAudit && doorAdv.Data.Value.HasKeyOverrideAudit) ||
                             (auditPullScheduleFilter.CheckLockdownAudit && doorAdv.Data.Value.HasLockdownAudit) ||
                             (auditPullScheduleFilter.CheckBlocklistedAudit && doorAdv.Data.Value.HasBlocklistedCredentialAudit) ||
                             (auditPullScheduleFilter.CheckDoorAlertAudit && doorAdv.Data.Value.HasDoorAlertAudit) ||
                             (auditPullScheduleFilter.CheckSystemEventAudit && doorAdv.Data.Value.HasSystemEventAudit)
                         );


                        if (needsAuditPull)
                        {
                            this.Log(new LogEntry(LoggingEventType.Debug, "Audit check indicates an audit pull is needed for " + door.Name));

                            // If we've already got a queued pull-logs message, do not send one
                            var hasQueuedPullLogsMessage = _controllerCommandQueueManager.HasQueuedRemotePullLogsMessageForDoor(doorAdv.DoorId);

                            if (!hasQueuedPullLogsMessage)
                            {
                                // The returned task is not awaited, so the loop moves on at once
                                // and any failure inside the queueing call is not caught by
                                // Execute.
                                _controllerCommandQueueManager.QueueRemotePullLogsAsync(
                                    _sourceContext,
                                    door.DoorId,
                                    true, 0,
                                    null, null);
                            }
                        }
                    }
                }
            }
        }
    }
}
