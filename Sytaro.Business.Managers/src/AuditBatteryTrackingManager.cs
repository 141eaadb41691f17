/*
 * Keeps each door's stored battery percentage in step with the battery readings in recent access
 * audit logs. Raising AuditBatteryTrackingEvent feeds a Reactive Extensions pipeline, built in the
 * constructor, that samples events every 60 seconds and starts RunAuditScrapperAsync for each
 * sample. RunAuditScrapper does the same work synchronously. Both fetch every door, read its audit
 * logs from the last day, and take the percentage from each access log's JSON SourceDetails. When
 * a reading is lower than the stored value, or more than 15 points higher, it is written to the
 * door's extended properties. Errors are logged per door and per run, and each run ends by logging
 * its duration.
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported to MEF under its concrete type, so both [Import] fields are filled by composition
    /// and stay null until then.
    /// </summary>
    [Export(typeof(AuditBatteryTrackingManager))]
    public class AuditBatteryTrackingManager :
        ILoggable
    {
        /// <summary>
        /// Supplies the audit log repository and the door extended properties repository.
        /// </summary>
        [Import]
        private IDataRepositoryFactory _repositoryFactory;
        /// <summary>
        /// Used only to get the door repository.
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory;

        // Performance monitoring constants
        private const int SLOW_SCRAPER_WARNING_THRESHOLD = 30000; // 30 seconds
        private const int SLOW_SCRAPER_ERROR_THRESHOLD = 60000;   // 60 seconds

        /// <summary>
        /// Wires the event to the scraper once per instance, so nothing runs until
        /// RaiseAuditBatteryTrackingEvent is called.
        /// </summary>
        public AuditBatteryTrackingManager()
        {
            // Sample emits at most one event per 60-second tick, and only if an event arrived
            // during that tick. Several raises inside one window therefore produce a single run,
            // which starts at the end of the window rather than at the raise. SelectMany starts
            // each run without waiting for an earlier one to finish.
            Observable.FromEventPattern<AuditBatteryTrackingEventHandler, EventArgs>(
              ev => AuditBatteryTrackingEvent += ev,
              ev => AuditBatteryTrackingEvent -= ev)
              .Sample(TimeSpan.FromSeconds(60)) // Minimum 60 seconds between executions
              .SelectMany(_ => Observable.FromAsync(() => RunAuditScrapperAsync()))
              .Catch<Unit, Exception>(ex => 
              {
                  // Global exception handler to prevent service termination
                  this.Log(new LogEntry(LoggingEventType.Error, "Unhandled exception in audit scraper execution - service will continue", ex));
                  // Returning an empty sequence ends the stream after logging. Without it the
                  // error would reach Subscribe, which has no error handler.
                  return Observable.Empty<Unit>();
              })
              .Subscribe();
        }


        /// <summary>
        /// Handler signature for AuditBatteryTrackingEvent; the constructor's pipeline attaches and
        /// detaches it through FromEventPattern.
        /// </summary>
        public delegate void AuditBatteryTrackingEventHandler(object sender, EventArgs a);
        public event AuditBatteryTrackingEventHandler AuditBatteryTrackingEvent;

        /// <summary>
        /// Safely extracts battery value from SourceDetails JSON that can contain different data types
        /// </summary>
        private int ExtractBatteryValueFromSourceDetails(string sourceDetails)
        {
            // Stays 0 unless TryParse succeeds; 0 is what the caller reads as no usable reading.
            int result = 0;
            try
            {
                // Parse the JSON and read the Battery member dynamically
                dynamic jsonObj = JToken.Parse(sourceDetails);
                // Reading Battery through dynamic converts the JSON value to a string. Invalid
                // JSON, or a value that cannot be read this way, throws and ends in the catch
                // below with 0.
                string batteryValue = jsonObj.Battery;
                
                // An explicit "0%" counts as no reading, because the caller only acts on values
                // above 0.
                if (string.IsNullOrWhiteSpace(batteryValue) || batteryValue == "0%")
                {
                    return 0;
                }

                // Remove % sign and parse
                if (int.TryParse(batteryValue.Trim('%'), out result))
                {
                    // Reached for text such as "85%", which Trim('%') turns into 85. A negative
                    // reading such as "-5%" also returns here as -5 and is then skipped by the
                    // caller's check for values above 0.
                    return result;
                }
                // Non-numeric text, such as a word instead of a percentage, ends here.
                return 0;
            }
            catch (Exception)
            {
                // If JSON parsing fails, return 0 to skip battery update
                return 0;
            }
        }

        /// <summary>
        /// Logs performance warnings for slow scraper operations
        /// </summary>
        private void LogScraperPerformance(string operation, long elapsedMilliseconds)
        {
            // Thresholds are checked from highest down with strict comparisons. Exactly 60000 ms
            // logs as a warning and exactly 10000 ms as debug. For example, 45000 ms logs a
            // warning showing 45.0s.
            if (elapsedMilliseconds > SLOW_SCRAPER_ERROR_THRESHOLD)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Very slow scraper operation: {operation} took {elapsedMilliseconds}ms ({elapsedMilliseconds/1000.0:F1}s)"));
            }
            else if (elapsedMilliseconds > SLOW_SCRAPER_WARNING_THRESHOLD)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"Slow scraper operation: {operation} took {elapsedMilliseconds}ms ({elapsedMilliseconds/1000.0:F1}s)"));
            }
            else if (elapsedMilliseconds > 10000)
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"Scraper performance: {operation} took {elapsedMilliseconds}ms ({elapsedMilliseconds/1000.0:F1}s)"));
            }
            else
            {
                this.Log(new LogEntry(LoggingEventType.Debug, $"Scraper performance: {operation} took {elapsedMilliseconds}ms ({elapsedMilliseconds/1000.0:F1}s)"));
            }
        }

        /// <summary>
        /// Exceptions are handled at two levels. A failing door is logged and skipped. A failure
        /// outside the door loop, such as getting a repository or the door list, abandons the rest
        /// of the run. Neither is rethrown, so the pipeline's own Catch is not reached by them.
        /// </summary>
        public async Task RunAuditScrapperAsync()
        {
            // Times the whole run, including error paths, for the finally block.
            var serviceStopwatch = Stopwatch.StartNew();
            bool hadError = false;
            try
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "RunAuditScrapperAsync started"));
                IAuditLogRepository auditLogRepository = this._repositoryFactory.GetRepository<IAuditLogRepository>();
                // Doors come from the removable repository factory; the other two repositories
                // come from the standard one.
                IDoorRepository doorRepository = this._removableRepositoryFactory.GetRepository<IDoorRepository>();
                IDoorExtendedPropertiesRepository doorExtendedRepository =
                    this._repositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();

                //get all doors
                IEnumerable<Door> allDoors = doorRepository.Get();

                foreach (Door door in allDoors)
                {
                    try
                    {
                        // The cutoff is 24 hours before the current UTC time, recomputed for each
                        // door.
                        DateTime minEventDateTime = DateTime.UtcNow.AddDays(-1);

                        IEnumerable<AuditLog> lastDoorLogs;
                        // A fresh context per door, disposed as soon as the query returns, gives
                        // each door's query its own 120-second command timeout.
                        using (var entityContext = new CommonModelContext())
                        {
                            entityContext.Database.CommandTimeout = 120; // Extended timeout for large audit queries
                            // The context is passed in so the query runs with the extended timeout
                            // set above.
                            lastDoorLogs = await auditLogRepository.GetAuditLogsForDoorAsync(entityContext, door.DoorId, 10, minEventDateTime);
                        }

                        // Logs are checked in the order the repository returns them. Every branch
                        // below except a small increase ends with break, so the first access log
                        // with a usable reading usually decides this door's outcome.
                        foreach (AuditLog log in lastDoorLogs)
                        {
                            // Only access events are considered; other event codes never change
                            // the battery level.
                            if (log.EventCode.HasValue && log.EventCode.Value.EventCodeId == EventCodes.ACCESS.EventCodeId)
                            {
                                //update battery level

                                int auditBatteryReport = ExtractBatteryValueFromSourceDetails(log.SourceDetails);

                                // A result of 0 covers missing, malformed, zero and negative
                                // readings, and the log is skipped.
                                if (auditBatteryReport > 0)
                                {
                                    // Looked up only once a usable reading exists, so doors
                                    // without one cause no extra query.
                                    DoorExtendedProperties doorExtendedProperties =
                                        doorExtendedRepository.GetDoorExtendedPropertiesForDoor(door
                                            .DoorId);

                                    // Without extended properties there is nowhere to store the
                                    // level, and break moves on to the next door.
                                    if (doorExtendedProperties == null)
                                        break;

                                    // An equal reading needs no write and ends this door's check.
                                    if (auditBatteryReport == doorExtendedProperties.BatteryPowerRemaining)
                                        break;

                                    // Any drop is accepted: a stored 60 and a reported 45 writes
                                    // 45.
                                    if (auditBatteryReport < doorExtendedProperties.BatteryPowerRemaining)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            $"Battery Level for door {door.Name} updated from {doorExtendedProperties.BatteryPowerRemaining}% to {auditBatteryReport}% based on audit information"));

                                        doorExtendedProperties.BatteryPowerRemaining = (byte)auditBatteryReport;

                                        doorExtendedRepository.Update(doorExtendedProperties);
                                        break;
                                    }

                                    // Rises of up to 15 points are ignored, and the loop goes on
                                    // to the next log. With a stored 60, a report of 75 is
                                    // ignored, while 76 is written and logged as a battery
                                    // replacement.
                                    if (auditBatteryReport > doorExtendedProperties.BatteryPowerRemaining + 15)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            "Significant battery level increase for door " + door.Name + " detected! Batteries likely replaced"));
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            $"Battery Level for door {door.Name} updated from {doorExtendedProperties.BatteryPowerRemaining}% to {auditBatteryReport}% based on audit information"));

                                        doorExtendedProperties.BatteryPowerRemaining = (byte)auditBatteryReport;

                                        doorExtendedRepository.Update(doorExtendedProperties);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (SqlException sqlEx)
                    {
                        // Name and id in the message let the skipped door be found in the log.
                        string doorInfo = door != null ? $"{door.Name} (ID: {door.DoorId})" : "Unknown door";
                        this.Log(new LogEntry(LoggingEventType.Error, $"SQL error while processing door {doorInfo} - skipping this door and continuing", sqlEx));
                        // Continue with next door - don't let one door's SQL error stop the entire service
                    }
                    catch (Exception exDoor)
                    {
                        string doorInfo = door != null ? $"{door.Name} (ID: {door.DoorId})" : "Unknown door";
                        this.Log(new LogEntry(LoggingEventType.Error, $"Error processing door {doorInfo} - skipping this door and continuing", exDoor));
                        // Continue with next door - don't let one door's error stop the entire service
                    }
                }
            }
            catch (SqlException sqlEx)
            {
                // Marks the run so the timing entry in finally is labelled as failed.
                hadError = true;
                this.Log(new LogEntry(LoggingEventType.Error, "SQL error occurred in RunAuditScrapperAsync - skipping this scrape cycle. Service will continue running.", sqlEx));
                // Don't re-throw - let the service continue with the next scheduled run
            }
            catch (Exception ex)
            {
                hadError = true;
                this.Log(new LogEntry(LoggingEventType.Error, "Unexpected error in RunAuditScrapperAsync - skipping this scrape cycle. Service will continue running.", ex));
                // Don't re-throw - let the service continue with the next scheduled run
            }
            finally
            {
                serviceStopwatch.Stop();
                string operationName = hadError ? "RunAuditScrapperAsync (with error)" : "RunAuditScrapperAsync";
                LogScraperPerformance(operationName, serviceStopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Same door loop, update rules and error handling as RunAuditScrapperAsync, but run
        /// synchronously. GetAuditLogsForDoor is called without a separate context, so the
        /// 120-second timeout is not applied. The constructor's pipeline does not call this method.
        /// </summary>
        public void RunAuditScrapper()
        {
            var serviceStopwatch = Stopwatch.StartNew();
            bool hadError = false;
            try
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "RunAuditScrapper"));
                IAuditLogRepository auditLogRepository = this._repositoryFactory.GetRepository<IAuditLogRepository>();
                IDoorRepository doorRepository = this._removableRepositoryFactory.GetRepository<IDoorRepository>();
                IDoorExtendedPropertiesRepository doorExtendedRepository =
                    this._repositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();

                //get all doors
                IEnumerable<Door> allDoors = doorRepository.Get();

                foreach (Door door in allDoors)
                {
                    try
                    {
                        DateTime minEventDateTime = DateTime.UtcNow.AddDays(-1);

                        // Uses the same one-day cutoff and argument 10 as the async query.
                        IEnumerable<AuditLog> lastDoorLogs =
                            auditLogRepository.GetAuditLogsForDoor(door.DoorId, 10, minEventDateTime);

                        foreach (AuditLog log in lastDoorLogs)
                        {
                            if (log.EventCode.HasValue && log.EventCode.Value.EventCodeId == EventCodes.ACCESS.EventCodeId)
                            {
                                //update battery level

                                int auditBatteryReport = ExtractBatteryValueFromSourceDetails(log.SourceDetails);

                                if (auditBatteryReport > 0)
                                {
                                    DoorExtendedProperties doorExtendedProperties =
                                        doorExtendedRepository.GetDoorExtendedPropertiesForDoor(door
                                            .DoorId);

                                    if (doorExtendedProperties == null)
                                        break;

                                    if (auditBatteryReport == doorExtendedProperties.BatteryPowerRemaining)
                                        break;

                                    if (auditBatteryReport < doorExtendedProperties.BatteryPowerRemaining)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            $"Battery Level for door {door.Name} updated from {doorExtendedProperties.BatteryPowerRemaining}% to {auditBatteryReport}% based on audit information"));

                                        doorExtendedProperties.BatteryPowerRemaining = (byte)auditBatteryReport;

                                        doorExtendedRepository.Update(doorExtendedProperties);
                                        break;
                                    }

                                    // Same rule as the async method: a rise of more than 15 points
                                    // is taken as replaced batteries.
                                    if (auditBatteryReport > doorExtendedProperties.BatteryPowerRemaining + 15)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            "Significant battery level increase for door " + door.Name + " detected! Batteries likely replaced"));
                                        this.Log(new LogEntry(LoggingEventType.Information,
                                            $"Battery Level for door {door.Name} updated from {doorExtendedProperties.BatteryPowerRemaining}% to {auditBatteryReport}% based on audit information"));

                                        doorExtendedProperties.BatteryPowerRemaining = (byte)auditBatteryReport;

                                        doorExtendedRepository.Update(doorExtendedProperties);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (SqlException sqlEx)
                    {
                        string doorInfo = door != null ? $"{door.Name} (ID: {door.DoorId})" : "Unknown door";
                        this.Log(new LogEntry(LoggingEventType.Error, $"SQL error while processing door {doorInfo} - skipping this door and continuing", sqlEx));
                        // Continue with next door - don't let one door's SQL error stop the entire service
                    }
                    catch (Exception exDoor)
                    {
                        string doorInfo = door != null ? $"{door.Name} (ID: {door.DoorId})" : "Unknown door";
                        this.Log(new LogEntry(LoggingEventType.Error, $"Error processing door {doorInfo} - skipping this door and continuing", exDoor));
                        // Continue with next door - don't let one door's error stop the entire service
                    }
                }
            }
            catch (SqlException sqlEx)
            {
                hadError = true;
                this.Log(new LogEntry(LoggingEventType.Error, "SQL error occurred in RunAuditScrapper - skipping this scrape cycle. Service will continue running.", sqlEx));
                // Don't re-throw - let the service continue with the next scheduled run
            }
            catch (Exception ex)
            {
                hadError = true;
                this.Log(new LogEntry(LoggingEventType.Error, "Unexpected error in RunAuditScrapper - skipping this scrape cycle. Service will continue running.", ex));
                // Don't re-throw - let the service continue with the next scheduled run
            }
            finally
            {
                serviceStopwatch.Stop();
                // Labels differ from the async method's, which tells the two apart in timing logs.
                string operationName = hadError ? "RunAuditScrapper  (with error)" : "RunAuditScrapper (NOT ASYNC)";
                LogScraperPerformance(operationName, serviceStopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// The scrape starts at the next 60-second sample of the pipeline, not during this call.
        /// </summary>
        public void RaiseAuditBatteryTrackingEvent()
        {
            // Invoke runs the subscribed handlers synchronously; the handler built by
            // FromEventPattern only pushes the event into the pipeline.
            AuditBatteryTrackingEvent.Invoke(this, new EventArgs());
        }
    }
}
