using System;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Runs the system's jobs with Quartz: each enabled audit pull schedule runs the AuditPullJob
    /// (the MEF part exported under the job's type name) on its cron expression, with the
    /// schedule's id in the job data. The jobs are planned anew whenever the schedules change.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class JobSchedulerService : ILoggable
    {
        private const string JobGroup = "SystemSchedules";

        private readonly ISystemScheduleService _systemScheduleService;
        private IScheduler _scheduler;

        [ImportingConstructor]
        public JobSchedulerService(ISystemScheduleService systemScheduleService)
        {
            _systemScheduleService = systemScheduleService;
        }

        /// <summary>
        /// Starts the scheduler (once) and plans the jobs of the current schedules; a schedule with
        /// a bad cron expression is logged and left out.
        /// </summary>
        public async Task ScheduleJobs()
        {
            if (_scheduler == null)
            {
                var factory = new StdSchedulerFactory(new NameValueCollection
                {
                    { "quartz.scheduler.instanceName", "SytaroJobScheduler" },
                    { "quartz.threadPool.threadCount", "4" }
                });
                _scheduler = await factory.GetScheduler();
                _scheduler.JobFactory = new ContainerJobFactory();
                await _scheduler.Start();
                SystemScheduleEventManager.Instance.SystemScheduleChangedEvent += SystemScheduleChanged;
            }

            await _scheduler.Clear();

            var schedules = _systemScheduleService.GetSystemSchedulesByScheduleType(SystemScheduleType.AuditPullScheduleFilter)
                .Where(x => x.Enabled && !x.DeleteFlag && !string.IsNullOrWhiteSpace(x.CronExpression));

            foreach (var schedule in schedules)
            {
                if (!CronExpression.IsValidExpression(schedule.CronExpression))
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Schedule {schedule.SystemScheduleName} has a bad cron expression '{schedule.CronExpression}'; it is not run."));
                    continue;
                }

                var job = JobBuilder.Create<AuditPullJob>()
                    .WithIdentity($"schedule-{schedule.SystemScheduleId}", JobGroup)
                    .UsingJobData("scheduleId", schedule.SystemScheduleId)
                    .Build();
                var trigger = TriggerBuilder.Create()
                    .WithIdentity($"schedule-{schedule.SystemScheduleId}", JobGroup)
                    .WithCronSchedule(schedule.CronExpression)
                    .Build();

                await _scheduler.ScheduleJob(job, trigger);
                this.Log(new LogEntry(LoggingEventType.Information, $"Scheduled {schedule.SystemScheduleName} ({schedule.CronExpression})."));
            }
        }

        /// <summary>
        /// The schedule with its audit pull filters.
        /// </summary>
        public SystemSchedule GetSchedule(int scheduleId)
        {
            return _systemScheduleService.GetSystemSchedule(scheduleId);
        }

        private void SystemScheduleChanged(object sender, EventArgs e)
        {
            ScheduleJobs().ContinueWith(task =>
                this.Log(new LogEntry(LoggingEventType.Error, "Error planning the scheduled jobs", task.Exception)),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Jobs come from the MEF container, under their type's full name, so their imports are
        /// filled.
        /// </summary>
        private class ContainerJobFactory : IJobFactory
        {
            public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
            {
                return ObjectBase.Container.GetExportedValue<IJob>(bundle.JobDetail.JobType.FullName);
            }

            public void ReturnJob(IJob job)
            {
            }
        }
    }
}
