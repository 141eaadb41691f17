/*
 * Builds the data sent to cloud-lock doors: door descriptions, per-door credentials, privileges,
 * calendars with events, time schedules with intervals, and blocklisted credentials. Each public
 * method reads entities through the repository factories or the injected credential, user,
 * calendar and time-schedule services, then maps them into Acs view models. All Get...Async
 * methods except GetTransportDoorVmsAsync run their work on Task.Run and return a new list per
 * call. Credential, privilege and blocklist results are driven by a caller-supplied set of door
 * ids. Credentials that reach a door by several routes (door, door group, access profile) are
 * merged before mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Common;
using Sytaro.Communication.Logging;
using Sytaro.Communication.MibeVik;
using Sytaro.Communication.MibeVik.Models;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// MEF exports the class under IAcsTransportDataService, so consumers import it through that
    /// contract rather than by its concrete type.
    /// </summary>
    [Export(typeof (IAcsTransportDataService))]
    public class AcsTransportDataManager : ManagerBase, IAcsTransportDataService, ILoggable
    {
        /// <summary>
        /// Supplies the door and credential repositories that every repository query in this class
        /// goes through.
        /// </summary>
        private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        private IDataRepositoryFactory _dataRepositoryFactory;
        private UserManager _userManager;
        private ICredentialService _credManager;
        private ICardService _cardManager;
        private ITimeScheduleService _timeScheduleManager;
        private ICalendarService _calendarManager;
        private AuditLogManager _auditLogManager;

        /// <summary>
        /// MEF calls this constructor and supplies each argument; it only stores references and
        /// does no lookups, so building the manager touches no data.
        /// </summary>
        [ImportingConstructor]
        public AcsTransportDataManager(UserManager userManager, 
            ICredentialService credManager,
            ICardService cardManager,
            IRemovableDataRepositoryFactory repositoryFactory,
            IDataRepositoryFactory dataRepositoryFactory,
            ISytaroCloudApiServiceFactory mcServiceFactory,
            AuditLogManager auditLogManager,
            ITimeScheduleService timeScheduleManager,
            ICalendarService calendarManager)
        {
            _userManager = userManager;
            _credManager = credManager;
            _cardManager = cardManager;
            _timeScheduleManager = timeScheduleManager;
            _calendarManager = calendarManager;

            _removableDataRepositoryFactory = repositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
            _auditLogManager = auditLogManager;
        }

        /// <summary>
        /// Returns one view model per door whose LockType is CloudLock; other lock types are
        /// dropped before any mapping. The door list is awaited, but each door's group lookup is a
        /// synchronous call inside the loop, so cost grows with the number of cloud doors.
        /// </summary>
        public async Task<List<AcsDoorViewModel>> GetTransportDoorVmsAsync()
        {
            IDoorRepository doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
            IDoorExtendedPropertiesRepository doorExPropsRepo = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();

            var doorVmList = new List<AcsDoorViewModel>();

            // only mobile cloud enabled doors (CCM021-1)
            var doors = (await doorRepo.GetAllAsync()).Where(x => x.LockType == LockType.CloudLock);
            foreach (var door in doors)
            {
                // get associated door group ids
                var associatedDoorGroupIds = doorRepo.GetAssignedDoorGroups(door.DoorId).Select(x => x.DoorGroupId).ToArray();

                // Group ids are materialized with ToArray, so the view model holds a fixed
                // snapshot rather than a deferred query. UnlockTime and UnlockTimeExtended take
                // each setting's ComputedValue.
                var doorVm = new AcsDoorViewModel
                {
                    BluetoothAddress = "",
                    DoorGroupIds = associatedDoorGroupIds,
                    DoorId = door.DoorId,
                    IsOnline = door.DoorType == DoorType.Offline,
                    Name = door.Name,
                    LockType = door.LockType,
                    
                    UnlockTime = door.UnlockTime.ComputedValue,
                    UnlockTimeExtended = door.UnlockTimeExtended.ComputedValue
                };

                doorVmList.Add(doorVm);
            }
            return doorVmList;
        }

        /// <summary>
        /// Merges credentials granted directly on the given door groups with those granted on them
        /// through access profiles, keeping only ones that are not deleted and whose expiration is
        /// after UtcNow. Direct grants come first in the result, then profile grants not already
        /// present.
        /// </summary>
        private IEnumerable<Credential> GetAllInferredCredentialsForDoorGroups(IEnumerable<int> doorGroupIds)
        {
            ICredentialRepository credRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            IList<Credential> allCreds = new List<Credential>();

            var directCredentials = credRepo.GetCredentialsForDoorGroups(doorGroupIds).Where(x => x.DeleteFlag == false && x.ExpirationDate > DateTime.UtcNow);
            foreach (var credential in directCredentials)
            {
                // Contains uses Credential's equality, so a credential reached by both routes is
                // kept once only when the two instances compare equal.
                if( ! allCreds.Contains(credential))
                    allCreds.Add(credential);
            }

            var accessProfileCredentials =
                credRepo.GetCredentialsForDoorGroupsFromAccessProfiles(doorGroupIds)
                        .Where(x => x.DeleteFlag == false && x.ExpirationDate > DateTime.UtcNow);

            foreach (var credential in accessProfileCredentials)
            {
                if( ! allCreds.Contains(credential))
                    allCreds.Add(credential);
            }

            return allCreds;
        }

        /// <summary>
        /// For each door id in turn, takes every credential the credential service infers for that
        /// door and emits one view model per credential id, in first-seen order.
        /// </summary>
        public Task<List<AcsExternalCredentialViewModel>> GetTransportCredentialVmsAsync(IEnumerable<int> doorIdFilter)
        {
            return Task.Run(() =>
            {
                var vms = new List<AcsExternalCredentialViewModel>();
                foreach (int door in doorIdFilter)
                {
                    IEnumerable<Credential> credentialsForDoor = _credManager.GetAllInferredCredentialsForDoor(door);
                    foreach (Credential cred in credentialsForDoor)
                    {
                        // The user is looked up before the duplicate and status checks, so it is
                        // fetched for every credential, including ones that end up skipped.
                        User user = _userManager.GetUser(cred.UserId);

                        // avoid duplicate credentials in the transport message 
                        bool vmExist = vms.Any(x => x.CredentialId == cred.CredentialId);
                        // Only credentials that passed the status checks are in vms, so a
                        // credential rejected as inactive for one door is checked and logged as
                        // inactive again for each later door, never as a duplicate.
                        if (!vmExist)
                        {
                            // All five conditions must hold: Active status, not deleted, not
                            // blocklisted, expiration not before the local current time, and
                            // mobile credentials enabled. For example, an Active credential with
                            // EnableMobileCredential false is logged as inactive and left out.
                            if (cred.CredentialStatus == CredentialStatus.Active 
                                && !cred.DeleteFlag 
                                && !cred.Blacklist
                                && cred.ExpirationDate >= DateTime.Now
                                && cred.EnableMobileCredential==true)
                            {
                                this.Log(new LogEntry(LoggingEventType.Information,
                                    $"adding | {cred.CredentialId}  :  {cred.Name}"));

                                // The user's keypad code is trimmed of surrounding whitespace
                                // before it goes into the credential entry.
                                vms.Add(new AcsExternalCredentialViewModel
                                {
                                    CredentialId = cred.CredentialId,
                                    ExternalKeyRole = ExternalKeyRole.User,
                                    Pin = user.KeyPadCode.Trim()
                                });
                            }
                            else
                            {
                                this.Log(new LogEntry(LoggingEventType.Information,
                                    $"skip inactive credential | {cred.CredentialId}  :  {cred.Name} | status:{cred.CredentialStatus} DeleteFlag:{cred.DeleteFlag} Blocklist:{cred.Blacklist} ExpirationDate:{cred.ExpirationDate} "));
                            }
                        }
                        else
                        {
                            this.Log(new LogEntry(LoggingEventType.Information,
                                    $"skip duplicate | {cred.CredentialId}  :  {cred.Name}"));
                        }
                    }
                }
                return vms;
            });
        }

        /// <summary>
        /// Builds door privileges for each door, then door-group privileges for that door's groups.
        /// The same credential can produce several entries.
        /// </summary>
        public Task<List<AcsPrivilegeViewModel>> GetTransportPrivilegeListAsync(IEnumerable<int> credentialIds, IEnumerable<int> doorIds)
        {
            // Entries keep a per-door order: for each door, first the privileges on the door
            // itself, then those on its door groups.
            return Task.Run(() =>
            {
                var vms = new List<AcsPrivilegeViewModel>();

                var allDoorGroupIds = new List<int>();

                var doorManager = new DoorManager();

                foreach (int doorId in doorIds)
                {
                    // Cleared at the start of each door so group ids from one door never match
                    // privileges while the next door is processed.
                    allDoorGroupIds.Clear();
                    var dgs = doorManager.GetAssignedDoorGroups(doorId);

                    foreach (DoorGroup doorGroup in dgs)
                    {
                        if( ! allDoorGroupIds.Contains(doorGroup.DoorGroupId))
                        {
                            allDoorGroupIds.Add(doorGroup.DoorGroupId);
                        }
                    }

                    // GetAllPrivileges returns every privilege of the credential; only those of
                    // type Door whose ItemId equals the current door are kept below.
                    var directDoorPrivilegeCredentials = _credManager.GetAllInferredCredentialsForDoor(doorId);

                    foreach (Credential credential in directDoorPrivilegeCredentials)
                    {
                        User user = _userManager.GetUser(credential.UserId);
                            
                        var privileges = _credManager.GetAllPrivileges(credential.CredentialId);

                        foreach (IPrivilegeItem privilege in privileges)
                        {
                            if (privilege.ItemType == PrivilegeItemType.Door && privilege.ItemId == doorId)
                            {
                                this.Log(new LogEntry(LoggingEventType.Information,
                                    string.Format("add  BuildPrivilegeViewModel for door {0} | cred {1}",
                                        doorId, credential.Name)));

                                vms.Add(BuildPrivilegeViewModel(credential, user, doorId, privilege));
                            }
                        }
                    }
                    // CCM300-248
                    var credentialsForDoorGroup = GetAllInferredCredentialsForDoorGroups(allDoorGroupIds);

                    // Group credentials come from the merged direct and access-profile lookup,
                    // already limited to not deleted and unexpired, while the door credentials
                    // above come from the credential service's own inference.
                    foreach (Credential credential in credentialsForDoorGroup)
                    {
                        User user = _userManager.GetUser(credential.UserId);

                        var privileges = _credManager.GetAllPrivileges(credential.CredentialId);

                        foreach (IPrivilegeItem privilege in privileges)
                        {
                            // Example: door 5 is in groups 2 and 3, and a credential holds a
                            // privilege on each group; this yields two entries, both with DoorId 5
                            // and the DoorGroup type, one per privilege.
                            if (privilege.ItemType == PrivilegeItemType.DoorGroup && allDoorGroupIds.Contains(privilege.ItemId))
                            {
                                this.Log(new LogEntry(LoggingEventType.Information,
                                    string.Format("add  BuildPrivilegeViewModel for door group {0} | cred {1}",
                                        privilege.ItemId, credential.Name)));
                                // Door-group privileges are built with the door currently being
                                // processed as their door id. allDoorGroupIds holds only the groups
                                // of that door.
                                vms.Add(BuildPrivilegeViewModel(credential, user, doorId, privilege));
                            }
                        }
                    }
                }
                return vms;
            });
        }

        /// <summary>
        /// Combines credential-level data (validity window, extended opening, id, name) with the
        /// privilege's own flags and schedule.
        /// </summary>
        private AcsPrivilegeViewModel BuildPrivilegeViewModel(Credential parentCredential, User parentUser, int doorId, IPrivilegeItem privilegeItem)
        {
            // Dates go through DateHelper.GetSecondsFromEpochUint32 and are widened to long. Type
            // carries the PrivilegeItemType's underlying integer, so renumbering that enum changes
            // what receivers see. ExtendedTime is read from the credential's User navigation,
            // while UserPin comes from the separately fetched user and is copied without the Trim
            // applied to credential pins.
            return new AcsPrivilegeViewModel
            {
                EffectiveDateTime = (long)DateHelper.GetSecondsFromEpochUint32(parentCredential.ActivationDate),
                ExpiresDateTime = (long)DateHelper.GetSecondsFromEpochUint32(parentCredential.ExpirationDate),
                ExtendedTime = parentCredential.User.ExtendedOpening,

                Type = (int) privilegeItem.ItemType,
                PrivilegeId = privilegeItem.PrivilegeId, 
                CredentialId = parentCredential.CredentialId,
                CredentialName = parentCredential.Name,

                DoorId = doorId,
                TimeScheduleId = privilegeItem.TimeScheduleId,
                FirstPersonIn = privilegeItem.FirstPersonIn,
                PassThrough = privilegeItem.PassThrough,
                Toggle = privilegeItem.Toggle,
                Lockdown = privilegeItem.Lockdown,

                UserPin = parentUser.KeyPadCode
            };
        }

        /// <summary>
        /// A null filter returns every calendar that has events; otherwise only calendars whose id
        /// is in the filter, so an empty filter yields an empty list.
        /// </summary>
        public Task<List<AcsCalendarViewModel>> GetTransportCalendarsListAsync(IEnumerable<int> calendarIdFilter = null)
        {
            return Task.Run(() =>
            {
                var calendarVmList = new List<AcsCalendarViewModel>();

                var calendars = _calendarManager.GetCalendarsWithEvents();
                foreach (Calendar cal in calendars)
                {
                    if( calendarIdFilter == null || calendarIdFilter.Contains(cal.CalendarId))
                    {
                        // GetCalendarEvents is called now, but the Select is deferred, so
                        // ConvertCalendarEvent runs each time CalendarEvents is enumerated.
                        var calendarVm = new AcsCalendarViewModel
                        {
                            CalendarId = cal.CalendarId,
                            Name = cal.Name,
                            CalendarEvents = _calendarManager.GetCalendarEvents(cal.CalendarId).Select(x => this.ConvertCalendarEvent(x))
                        };
                        calendarVmList.Add(calendarVm);
                    }
                }
                return calendarVmList;
            });
        }

        /// <summary>
        /// Copies one event field by field; start, end and the all-day flag pass through unchanged.
        /// </summary>
        private AcsCalendarEventViewModel ConvertCalendarEvent(CalendarEvent calendarEvent)
        {
            return new AcsCalendarEventViewModel()
            {
                CalendarId = calendarEvent.CalendarId,
                CalendarEventId = calendarEvent.CalendarEventId,
                Name = calendarEvent.Name,
                StartDateTime = calendarEvent.StartDateTime,
                EndDateTime = calendarEvent.EndDateTime,
                AllDay = calendarEvent.AllDay
            }; 
        }

        /// <summary>
        /// Converts each schedule returned by GetTimeSchedulesWithIntervals, in the order returned,
        /// into a transport view model.
        /// </summary>
        public Task<List<AcsTimeScheduleViewModel>> GetTransportTimeScheduleListAsync(IEnumerable<int> idFilter = null)
        {
            return Task.Run(() =>
            {
                var timeScheduleVmList = new List<AcsTimeScheduleViewModel>();

                var timeSchedules = _timeScheduleManager.GetTimeSchedulesWithIntervals();
                foreach (TimeSchedule timeSched in timeSchedules)
                {
                    timeScheduleVmList.Add(this.ConvertTimeScheduleEvent(timeSched));
                }
                return timeScheduleVmList;
            });
        }

        private AcsTimeScheduleViewModel ConvertTimeScheduleEvent(TimeSchedule timeSchedule)
        {
            // The Select is deferred: intervals are converted when TimeIntervals is enumerated,
            // reading the schedule's TimeIntervals collection at that point.
            return new AcsTimeScheduleViewModel()
            {
                TimeScheduleId = timeSchedule.TimeScheduleId,
                TimeScheduleName = timeSchedule.Name,
                TimeIntervals = timeSchedule.TimeIntervals.Select(x => this.ConvertTimeScheduleInterval(x)),
            };
        }

        /// <summary>
        /// Copies one interval field by field; the day flags, the two special-day flags, the start
        /// time in minutes and the duration pass through unchanged.
        /// </summary>
        private AcsTimeScheduleIntervalViewModel ConvertTimeScheduleInterval(TimeInterval timeInterval)
        {
            return new AcsTimeScheduleIntervalViewModel()
            {
                TimeScheduleId = timeInterval.TimeScheduleId,
                TimeIntervalId = timeInterval.TimeIntervalId,
                Monday = timeInterval.Monday,
                Tuesday = timeInterval.Tuesday,
                Wednesday = timeInterval.Wednesday,
                Thursday = timeInterval.Thursday,
                Friday = timeInterval.Friday,
                Saturday = timeInterval.Saturday,
                Sunday = timeInterval.Sunday,
                Holiday = timeInterval.Holiday,
                SpecialDay1 = timeInterval.SpecialDay1,
                SpecialDay2 = timeInterval.SpecialDay2,

                Duration = timeInterval.Duration,
                StartTimeMinutes = timeInterval.StartTimeMinutes
            };
        }

        /// <summary>
        /// Collects blocklisted credential ids across all given doors, then emits one entry per id.
        /// Each entry's AffectedDoorIdList is the whole doorIdFilter, not only the doors where that
        /// credential was found. Example: door 1 yields id 7 and door 2 yields ids 7 and 9; the
        /// result holds ids 7 and 9, each listing doors 1 and 2.
        /// </summary>
        public Task<List<AcsExternalBlockListViewModel>> GetTransportBlockListedCredentialsAsync(IEnumerable<int> doorIdFilter)
        {
            return Task.Run(() =>
            {
                var allBlockedCredentialIds = new List<int>();
                foreach (int door in doorIdFilter)
                {
                    IEnumerable<int> doorBlocklist = GetTransportActiveBlacklistedCredentialIdsForDoor(door);
                    // Keeps only ids not already collected from earlier doors, so each id is added
                    // once, in first-seen order.
                    allBlockedCredentialIds.AddRange(doorBlocklist.Where(x => !allBlockedCredentialIds.Any(y => y == x)).Select(x => x));
                }

                var bl = new List<AcsExternalBlockListViewModel>();
                foreach (int id in allBlockedCredentialIds)
                {
                    // doorIdFilter is counted for every id logged and assigned as the same
                    // reference into every entry, so it is enumerated once per logged id.
                    this.Log(new LogEntry(LoggingEventType.Important,
                        string.Format("Adding credential id {0} to external blocklist with {1} blocked doors", id, doorIdFilter.Count())));

                    bl.Add(new AcsExternalBlockListViewModel()
                    {
                        CredentialId = id,
                        AffectedDoorIdList = doorIdFilter
                    });
                }
                return bl;
            });
        }

        /// <summary>
        /// Gathers ids of blocklisted, not deleted credentials whose expiration is after UtcNow and
        /// that reach the door by four routes: directly on the door, on its door groups, through
        /// access profiles on the door, and through access profiles on its groups. Ids found by
        /// several routes are collapsed by Distinct at the end.
        /// </summary>
        public IEnumerable<int> GetTransportActiveBlacklistedCredentialIdsForDoor(int doorId)
        {
            ICredentialRepository credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            List<int> allCredentialIdsWithDoorPrivilege = new List<int>();

            IDoorRepository doorRepository = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
            IEnumerable<DoorGroup> doorGroups = doorRepository.GetAssignedDoorGroups(doorId);
            // dgIds is a deferred projection over doorGroups, enumerated again by each of the two
            // group queries below.
            IEnumerable<int> dgIds = doorGroups.Select(x => x.DoorGroupId);

            var credentialIdsWithDirectDoorPrivs =
                credentialRepo.GetCredentialsForDoor(doorId).Where(x => x.DeleteFlag == false && x.Blacklist == true && x.ExpirationDate > DateTime.UtcNow)
                              .Select(x => x.CredentialId);
            allCredentialIdsWithDoorPrivilege.AddRange(credentialIdsWithDirectDoorPrivs);

            var credentialIdsWithDirectDoorGroupPrivs =
                credentialRepo.GetCredentialsForDoorGroups(dgIds).Where(x => x.DeleteFlag == false && x.Blacklist == true && x.ExpirationDate > DateTime.UtcNow)
                              .Select(x => x.CredentialId);
            allCredentialIdsWithDoorPrivilege.AddRange(credentialIdsWithDirectDoorGroupPrivs);

            var credentialIdsWithDirectAccessProfilePrivs =
                credentialRepo.GetCredentialsForDoorFromAccessProfiles(doorId).Where(x => x.DeleteFlag == false && x.Blacklist == true && x.ExpirationDate > DateTime.UtcNow)
                              .Select(x => x.CredentialId);
            allCredentialIdsWithDoorPrivilege.AddRange(credentialIdsWithDirectAccessProfilePrivs);

            var credentialIdsWithAccessProfileDoorGroupPrivs =
                credentialRepo.GetCredentialsForDoorGroupsFromAccessProfiles(dgIds).Where(x => x.DeleteFlag == false && x.Blacklist == true && x.ExpirationDate > DateTime.UtcNow)
                              .Select(x => x.CredentialId);
            allCredentialIdsWithDoorPrivilege.AddRange(credentialIdsWithAccessProfileDoorGroupPrivs);

            return allCredentialIdsWithDoorPrivilege.Distinct();
        }
    }
}
