/*
 * Brings the CommonModelContext database up to its latest schema migration, then seeds and repairs
 * its data. The constructor applies any pending migrations through a DbMigrator and then calls
 * Seed itself with a new context. Seed first makes sure a master organization exists, with its
 * default time schedules, calendar, location, door group and mobile credential rows. It then moves
 * rows of ten entity sets whose OrganizationId is null or whose OrganizationGuid equals Guid.Empty
 * onto the master, and finally gives null or empty ExternalIds in thirteen sets a generated value.
 * The localized default schedule names live in static fields that CreateMasterOrganization fills,
 * so it must run before anything that reads them, including the demo seeding.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Localization;
using Sytaro.Data.Contexts;
using Sytaro.Security;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

using Calendar = Sytaro.Business.Entities.Calendar;

using static Sytaro.Data.Migrations.Configuration;

namespace Sytaro.Data.Migrations
{
    /// <summary>
    /// Migrations configuration for CommonModelContext that also serves as the logging source. The
    /// static helpers receive it as config so that their messages go through its ILoggable Log
    /// calls. Its instance fields record the migration state seen once, when the instance was
    /// built.
    /// </summary>
    public class Configuration : DbMigrationsConfiguration<CommonModelContext>, ILoggable
    {
        /// <summary>
        /// Localized name of the all-day default time schedule. It stays null until
        /// CreateMasterOrganization reads it from resources, and both CreateDefaultTimeSchedules
        /// and the demo seeding match schedules against it by Name.
        /// </summary>
        private static string TIMESCHEDULE_ALWAYS;
        /// <summary>
        /// Localized name of the never-active default time schedule, filled and used the same way
        /// as TIMESCHEDULE_ALWAYS.
        /// </summary>
        private static string TIMESCHEDULE_NEVER;

        public bool SeedingMigrating { get; set; }

        /// <summary>
        /// True when the migrator found at least one migration not yet applied to the database at
        /// construction time; being readonly, it keeps that first observation even after Update
        /// applies them.
        /// </summary>
        private readonly bool _pendingMigrations;
        /// <summary>
        /// True only when migrations are pending and the database has no applied migrations
        /// recorded at all.
        /// </summary>
        private readonly bool _needsFirstInitialization;

        /// <summary>
        /// Construction does real work: it queries the database for migration state, may update the
        /// schema, and then seeds. Building a Configuration therefore needs a reachable database
        /// and takes as long as the pending migrations and the seed steps.
        /// </summary>
        public Configuration()
        {
            // With automatic migrations off, schema changes come only from explicit migration
            // classes applied by the migrator below.
            AutomaticMigrationsEnabled = false;

            // The migrator is built over this configuration, so it works with the same context
            // type and settings; it is used only inside this constructor.
            var migrator = new DbMigrator(this);

            _pendingMigrations = migrator.GetPendingMigrations().Any();
            // GetPendingMigrations is queried again here rather than reusing _pendingMigrations.
            // Example: a database with no applied migrations and three pending gives true for both
            // flags, while a database one migration behind gives pending true but
            // first-initialization false.
            _needsFirstInitialization = migrator.GetPendingMigrations().Any() && migrator.GetDatabaseMigrations().Count() == 0;


            // Update runs only when something is pending, and the start and finish log entries
            // bracket it, so a failed update leaves a start entry with no finish in the log.
            if (_pendingMigrations)
            {
                this.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext - Pending Schema Migrations - Started"));
                migrator.Update();
                this.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext - Pending Schema Migrations - Finished"));
            }

            // Seed is called directly with a fresh context, so the seed and repair steps run on
            // every construction, whether or not any migrations were applied.
            Seed(new CommonModelContext());
        }

        /// <summary>
        /// Order matters: the master organization and its defaults are created before the
        /// ExternalId pass. Rows created here in the same run do not set ExternalId, so they are
        /// filled in by that pass.
        /// </summary>
        protected override void Seed(CommonModelContext context)
        {
            this.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Started"));

            CreateMasterOrganization(context, this);
            EnsureAllEntitiesHaveExternalIds(context, this);

            this.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Finished"));

            base.Seed(context);
        }

        /// <summary>
        /// Shared by every caller in the process, so only one thread at a time runs the
        /// find-or-create of the master organization and the default and reassignment steps that
        /// follow. Without it, two concurrent callers could both find no master and each insert
        /// one.
        /// </summary>
        private static object syncLock = new object();
        /// <summary>
        /// Returns the master organization after making sure that it exists, that it carries the
        /// current localized name, that it owns the default entities and that it has adopted rows
        /// with no organization. The method is public and static so it can run against any context
        /// outside Seed; config is used only for logging.
        /// </summary>
        public static Organization CreateMasterOrganization(CommonModelContext context, Configuration config)
        {
            // The translation culture is taken from the current UI culture first, so every
            // resource lookup below, including the organization name and the default schedule
            // names, uses the same language.
            TranslationSource.Instance.SetCultureInfo(CultureInfo.CurrentUICulture);
            // These static assignments happen before the lock is taken, and their values are read
            // by CreateDefaultTimeSchedules inside it.
            TIMESCHEDULE_ALWAYS = Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeSchedule_Always", TranslationSource.Instance.CurrentCulture);
            TIMESCHEDULE_NEVER = Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeSchedule_Never", TranslationSource.Instance.CurrentCulture);

            lock (syncLock)
            {
                DateTime now = DateTime.UtcNow;

                // The master is found by its IsMaster flag, not by its Guid; if several rows were
                // flagged, FirstOrDefault returns one of them with no ordering applied.
                var masterOrg = context.Organizations.Where(x => x.IsMaster == true).FirstOrDefault();
                if (masterOrg == null)
                {
                    // A new master gets the fixed master Guid and level 0, with its created and
                    // modified times both taken from the single UTC value read above.
                    masterOrg = new Organization();
                    masterOrg.OrganizationGuid = SytaroConstants.MasterOrganizationGuid;
                    masterOrg.Name = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Organization_Master", TranslationSource.Instance.CurrentCulture);
                    masterOrg.IsMaster = true;
                    masterOrg.Level = 0;
                    masterOrg.CreatedDateTime = now;
                    masterOrg.ModifiedDateTime = now;

                    context.Organizations.Add(masterOrg);
                    // Saving at once writes the row to the database before the default and
                    // reassignment steps below copy its OrganizationId into child rows.
                    context.SaveChanges();

                    config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Seeded Master Org"));
                }
                else if (masterOrg.Name != Sytaro.Core.Properties.Resources.ResourceManager.GetString("Organization_Master", TranslationSource.Instance.CurrentCulture))
                {
                    // An existing master is renamed whenever its stored name differs from the
                    // resource for the current culture, so reseeding under another UI language
                    // relabels it; ModifiedDateTime is left unchanged on this path.
                    masterOrg.Name = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Organization_Master", TranslationSource.Instance.CurrentCulture);
                    context.SaveChanges();
                }

                // Defaults are created first. The ToMaster calls after them then move any rows
                // that still have no organization, including older rows the create steps skipped
                // because a default already existed.
                CreateDefaultTimeSchedules(context, masterOrg, config);
                CreateDefaultCalendars(context, masterOrg, config);
                CreateDefaultLocations(context, masterOrg, config);
                CreateDefaultDoorGroups(context, masterOrg, config);

                DefaultAccessProfilesToMaster(context, masterOrg, config);
                DefaultUsersToMaster(context, masterOrg, config);
                DefaultDoorGroupsToMaster(context, masterOrg, config);
                DefaultDoorsToMaster(context, masterOrg, config);
                DefaultTimeSchedulesToMaster(context, masterOrg, config);
                DefaultCalendarsToMaster(context, masterOrg, config);
                DefaultControllersToMaster(context, masterOrg, config);
                DefaultLocationsToMaster(context, masterOrg, config);
                DefaultAuditLogsToMaster(context, masterOrg, config);
                DefaultOperatorMPDsToMaster(context, masterOrg, config);

                // The same instance is returned whether it was found or created, and it is still
                // tracked by the given context.
                return masterOrg;
            }
        }

        /// <summary>
        /// Creates the two localized default schedules for the organization, but only when no row
        /// in the whole table is marked IsDefault. Once any default exists, even in another
        /// organization, this method adds nothing and writes no log entry.
        /// </summary>
        private static void CreateDefaultTimeSchedules(CommonModelContext context, Organization organization, Configuration config)
        {
            // The list order sets the processing order: Always first, then Never.
            List<string> defaultValues = new List<string>();
            defaultValues.Add(TIMESCHEDULE_ALWAYS);
            defaultValues.Add(TIMESCHEDULE_NEVER);

            var defaultTimeSchedulesCount = context.TimeSchedules.Where(x => x.IsDefault).Count();

            if (defaultTimeSchedulesCount == 0)
            {
                foreach (var defaultItem in defaultValues)
                {
                    // A match is a schedule that has the default name and belongs either to this
                    // organization or to no organization; rows with the same name in other
                    // organizations are not matched here.
                    var item = context.TimeSchedules
                                    .FirstOrDefault(x => x.Name == defaultItem
                                    && (x.OrganizationId == organization.OrganizationId || x.OrganizationId == null));

                    if (item == null) // If it's a new one then create it.
                    {
                        // The branch is picked by comparing the list entry with the static names,
                        // so each entry builds the schedule whose interval settings go with that
                        // name.
                        if (defaultItem == TIMESCHEDULE_ALWAYS)
                        {
                            // AddOrUpdate identifies the row by Name alone, not by organization,
                            // when deciding between insert and update.
                            context.TimeSchedules.AddOrUpdate(x => x.Name, new TimeSchedule[]
                            {
                            new TimeSchedule
                            {
                                // The new schedule is owned by the organization and shared with
                                // its child organizations. Its notes are the localized template
                                // formatted with the schedule name.
                                OrganizationId = organization.OrganizationId,
                                OrganizationGuid = organization.OrganizationGuid,
                                Name = defaultItem,
                                IsDefault = true,
                                ShareWithChildrenOrgs = true,
                                Notes = String.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeSchduleDefaultNotes", TranslationSource.Instance.CurrentCulture), new object[] { defaultItem }),
                                CreatedDateTime = DateTime.UtcNow,
                                ModifiedDateTime = DateTime.UtcNow,
                                TimeIntervals = new List<TimeInterval>
                                {
                                    new TimeInterval()
                                    {
                                        // One interval that starts at minute 0 and lasts 1440
                                        // minutes covers 00:00 to 24:00, and with every day,
                                        // holiday and special-day flag set it applies at all
                                        // times.
                                        Duration = 1440, // 1 whole day
                                        StartTimeMinutes = 0, // Midnight
                                        Sunday = true,
                                        Monday = true,
                                        Tuesday = true,
                                        Wednesday = true,
                                        Thursday = true,
                                        Friday = true,
                                        Saturday = true,
                                        Holiday = true,
                                        SpecialDay1 = true,
                                        SpecialDay2 = true
                                    }
                                }
                            }
                            });
                        }
                        else if (defaultItem == TIMESCHEDULE_NEVER)
                        {
                            context.TimeSchedules.AddOrUpdate(x => x.Name, new TimeSchedule[]
                            {
                            new TimeSchedule
                            {
                                OrganizationId = organization.OrganizationId,
                                OrganizationGuid = organization.OrganizationGuid,
                                Name = defaultItem,
                                IsDefault = true,
                                ShareWithChildrenOrgs = true,
                                Notes = String.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeSchduleDefaultNotes", TranslationSource.Instance.CurrentCulture), new object[] { defaultItem }),
                                CreatedDateTime = DateTime.UtcNow,
                                ModifiedDateTime = DateTime.UtcNow,
                                TimeIntervals = new List<TimeInterval>
                                {
                                    new TimeInterval()
                                    {
                                        // A zero-length interval with every day flag cleared never
                                        // applies, yet the Never schedule still carries this one
                                        // interval row.
                                        Duration = 0,
                                        StartTimeMinutes = 0, // Midnight
                                        Sunday = false,
                                        Monday = false,
                                        Tuesday = false,
                                        Wednesday = false,
                                        Thursday = false,
                                        Friday = false,
                                        Saturday = false,
                                        Holiday = false,
                                        SpecialDay1 = false,
                                        SpecialDay2 = false
                                    }
                                }
                            }
                            });
                        }
                    }
                    else if (item.OrganizationId == null)
                    {
                        // An existing schedule with the default name and no organization is
                        // claimed for the organization instead of a duplicate being created; a row
                        // the organization already owns is left as it is.
                        item.OrganizationId = organization.OrganizationId;
                        item.OrganizationGuid = organization.OrganizationGuid;
                        item.ModifiedDateTime = DateTime.UtcNow;
                        context.TimeSchedules.AddOrUpdate(item);
                    }
                }

                // One save covers both list entries. The log line is written only on this path, so
                // its absence means that defaults already existed.
                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Seeded Time Schedules"));
            }
        }

        /// <summary>
        /// Same find, create or claim flow as the time schedules, for a single localized default
        /// calendar, gated on there being no IsDefault calendar anywhere in the table.
        /// </summary>
        private static void CreateDefaultCalendars(CommonModelContext context, Organization organization, Configuration config)
        {
            List<string> defaultValues = new List<string>();
            defaultValues.Add(Core.Properties.Resources.ResourceManager.GetString("Calendear_DefaultCalendar", TranslationSource.Instance.CurrentCulture));

            // The count spans all organizations, so a default calendar owned by any organization
            // suppresses creation for this one.
            var defaultCalendarsCount = context.Calendars.Where(x => x.IsDefault).Count();

            if (defaultCalendarsCount == 0)
            {
                foreach (var defaultItem in defaultValues)
                {
                    var item = context.Calendars
                                    .FirstOrDefault(x => x.Name == defaultItem
                    && (x.OrganizationId == organization.OrganizationId || x.OrganizationId == null));

                    if (item == null)
                    {
                        // Matched by Name alone, as with the schedules.
                        context.Calendars.AddOrUpdate(x => x.Name, new Calendar[]
                        {
                        new Calendar
                        {
                            OrganizationId = organization.OrganizationId,
                            OrganizationGuid = organization.OrganizationGuid,
                            Name = defaultItem,
                            Notes = String.Format(Core.Properties.Resources.ResourceManager.GetString("Calendar_DefaultCalendarNotes", TranslationSource.Instance.CurrentCulture), defaultItem),
                            IsDefault = true,
                            ShareWithChildrenOrgs = true,
                            CreatedDateTime = DateTime.UtcNow,
                            ModifiedDateTime = DateTime.UtcNow
                        }
                        });
                    }
                    else if (item.OrganizationId == null)
                    {
                        item.OrganizationId = organization.OrganizationId;
                        item.OrganizationGuid = organization.OrganizationGuid;
                        item.ModifiedDateTime = DateTime.UtcNow;
                        context.Calendars.AddOrUpdate(item);
                    }
                }

                // Saved and logged only when the gate let the loop run.
                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Seeded Calendars"));
            }
        }

        /// <summary>
        /// Unlike the other default builders, this one is gated on the total number of locations.
        /// The default location is created only in an empty Locations table, and it is not flagged
        /// as a default.
        /// </summary>
        private static void CreateDefaultLocations(CommonModelContext context, Organization organization, Configuration config)
        {
            List<string> defaultValues = new List<string>();
            defaultValues.Add(Core.Properties.Resources.ResourceManager.GetString("Location_DefaultLocation", TranslationSource.Instance.CurrentCulture));

            var locationCount = context.Locations.Count();
            
            if (locationCount == 0)
            {
                foreach (var defaultItem in defaultValues)
                {
                    var item = context.Locations
                                    .FirstOrDefault(x => x.LocationName == defaultItem
                    && (x.OrganizationId == organization.OrganizationId || x.OrganizationId == null));

                    if (item == null)
                    {
                        // The new location gets only its owner, its name and the two timestamps;
                        // address fields are left unset.
                        context.Locations.AddOrUpdate(x => x.LocationName, new Location[]
                        {
                        new Location
                        {
                            OrganizationId = organization.OrganizationId,
                            OrganizationGuid = organization.OrganizationGuid,
                            LocationName = defaultItem,
                            CreatedDateTime = DateTime.UtcNow,
                            ModifiedDateTime = DateTime.UtcNow
                        }
                        });
                    }
                    else if (item.OrganizationId == null)
                    {
                        item.OrganizationId = organization.OrganizationId;
                        item.OrganizationGuid = organization.OrganizationGuid;
                        item.ModifiedDateTime = DateTime.UtcNow;
                        context.Locations.AddOrUpdate(item);
                    }
                }

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Seeded Locations"));
            }
        }

        /// <summary>
        /// Creates the localized all-doors default group, flagged IsDefault and with AutoEnroll
        /// set, when no default door group exists. It then sets up the mobile credential rows
        /// whatever the outcome of that gate.
        /// </summary>
        private static void CreateDefaultDoorGroups(CommonModelContext context, Organization organization, Configuration config)
        {
            List<string> defaultValues = new List<string>();
            defaultValues.Add(Core.Properties.Resources.ResourceManager.GetString("DoorGroupAllDoors", TranslationSource.Instance.CurrentCulture));

            var defaultDoorGroupsCount = context.DoorGroups.Where(x => x.IsDefault).Count();

            if (defaultDoorGroupsCount == 0)
            {
                foreach (var defaultItem in defaultValues)
                {
                    var item = context.DoorGroups
                                    .FirstOrDefault(x => x.DoorGroupName == defaultItem
                    && (x.OrganizationId == organization.OrganizationId || x.OrganizationId == null));

                    if (item == null)
                    {
                        context.DoorGroups.AddOrUpdate(x => x.DoorGroupName, new DoorGroup[]
                        {
                        new DoorGroup()
                        {
                            // Unlike the schedule and calendar defaults, no created or modified
                            // time is set on a new group here.
                            OrganizationId = organization.OrganizationId,
                            OrganizationGuid = organization.OrganizationGuid,
                            DoorGroupName = defaultItem,
                            AutoEnroll = true,
                            IsDefault = true
                        }
                        });
                    }
                    else if (item.OrganizationId == null)
                    {
                        // A claimed group gets a new ModifiedDateTime even though a newly created
                        // group gets none.
                        item.OrganizationId = organization.OrganizationId;
                        item.OrganizationGuid = organization.OrganizationGuid;
                        item.ModifiedDateTime = DateTime.UtcNow;
                        context.DoorGroups.AddOrUpdate(item);
                    }
                }

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Seeded Door Groups"));
            }

            // Runs on every call, outside the IsDefault gate, so the mobile credential rows are
            // checked each time the defaults are seeded.
            SetupMobileCredential(context);
        }

        /// <summary>
        /// Seeds a disabled settings row and a status row whose AvailableCredentials is -1, each
        /// passed to AddIfNotExists, then saves. It is public so it can be called on its own with
        /// any context.
        /// </summary>
        public static void SetupMobileCredential(CommonModelContext context)
        {
            context.MobileCredentialSettings.AddIfNotExists(new MobileCredentialSettings
            {
                IsEnabled = false,
                Host = "https://mobile-credentials.example"
            });

            context.MobileCredentialStatus.AddIfNotExists(new MobileCredentialStatus
            {
                AvailableCredentials = -1
            });

            context.SaveChanges();
        }

        /// <summary>
        /// Moves every access profile whose OrganizationId is null or whose OrganizationGuid equals
        /// Guid.Empty onto the given organization, setting both fields together so they stay
        /// consistent. The count query decides whether anything is loaded, so when nothing needs
        /// moving there is a single query and no save or log entry.
        /// </summary>
        private static void DefaultAccessProfilesToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.AccessProfiles.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                // The same filter runs again to load the matching rows into memory, and all of
                // them are written by one SaveChanges.
                var items = context.AccessProfiles.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();
                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Access Profiles"));
            }
        }

        /// <summary>
        /// Same reassignment as for access profiles, applied to users.
        /// </summary>
        private static void DefaultUsersToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.Users.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.Users.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Users"));
            }
        }

        /// <summary>
        /// Same reassignment for door groups. It runs after CreateDefaultDoorGroups, so a default
        /// group created earlier in this run already has its organization and is not touched.
        /// </summary>
        private static void DefaultDoorGroupsToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.DoorGroups.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.DoorGroups.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Door Groups"));
            }
        }

        /// <summary>
        /// Same reassignment for doors.
        /// </summary>
        private static void DefaultDoorsToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.Doors.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.Doors.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Doors"));
            }
        }

        /// <summary>
        /// Reassigns time schedules with no organization, as the other ToMaster methods do, and
        /// then makes sure the default schedules are shared with child organizations.
        /// </summary>
        private static void DefaultTimeSchedulesToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.TimeSchedules.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.TimeSchedules.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                // Among the rows just moved, the defaults are also marked as shared before the
                // single save.
                items.Where(x => x.IsDefault).ToList().ForEach(x => x.ShareWithChildrenOrgs = true);

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Time Schedules"));
            }

            // This second pass runs whether or not anything was moved, and it covers defaults in
            // every organization, so any default schedule found unshared is shared again on each
            // seed.
            var unsharedDefaults = context.TimeSchedules.Where(x => x.IsDefault && x.ShareWithChildrenOrgs == false).ToList();
            if (unsharedDefaults.Any())
            {
                unsharedDefaults.ForEach(x => x.ShareWithChildrenOrgs = true);
                config.Log(new LogEntry(LoggingEventType.Information, $"CommonModelContext:Seed/Migrate - Forcing default Time Schedules to be shared"));
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Calendar version of the time schedule method: it reassigns calendars with no
        /// organization, then forces every default calendar to be shared.
        /// </summary>
        private static void DefaultCalendarsToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.Calendars.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.Calendars.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Calendars"));
            }

            // As with the schedules, this sweep ignores organization and runs on every call, with
            // its own save and log entry.
            var unsharedDefaults = context.Calendars.Where(x => x.IsDefault && x.ShareWithChildrenOrgs == false).ToList();
            if (unsharedDefaults.Any())
            {
                unsharedDefaults.ForEach(x => x.ShareWithChildrenOrgs = true);
                config.Log(new LogEntry(LoggingEventType.Information, $"CommonModelContext:Seed/Migrate - Forcing default Calendar to be shared"));
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Same reassignment for controllers.
        /// </summary>
        private static void DefaultControllersToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.Controllers.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.Controllers.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Controllers"));
            }
        }

        /// <summary>
        /// Same reassignment for locations; a default location created earlier in this run already
        /// belongs to the organization.
        /// </summary>
        private static void DefaultLocationsToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.Locations.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.Locations.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Locations"));
            }
        }

        /// <summary>
        /// Audit logs are reassigned by SQL on the server instead of being loaded into memory; the
        /// LINQ count only decides whether that SQL runs.
        /// </summary>
        private static void DefaultAuditLogsToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.AuditLogs.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                // CommandTimeout is in seconds, so 14400 allows four hours. It is set on this
                // context and stays in effect for its later commands, including the ExternalId
                // pass that follows in Seed.
                context.Database.CommandTimeout = 14400;

                // The SQL reads the master id and Guid itself from the row with IsMaster = 1
                // instead of using the organization parameter, so it depends on there being
                // exactly one such row: with more, the scalar subqueries raise an error. The WHERE
                // clause mirrors the LINQ filter used for the count.
                var count2 = context.Database.ExecuteSqlCommand($@"DECLARE @organizationId int
                                                                         Select @organizationId = (Select OrganizationId From Organizations o where o.IsMaster = 1)

                                                                        DECLARE @organizationGuid uniqueidentifier
                                                                        Select @organizationGuid = (Select OrganizationGuid From Organizations o where o.IsMaster = 1)

                                                                        Update [AuditLogs]
                                                                        SET OrganizationId = @organizationId,
                                                                        OrganizationGuid = @organizationGuid
                                                                        WHERE OrganizationId IS NULL OR OrganizationGuid = '00000000-0000-0000-0000-000000000000'");

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated Audit Logs"));
            }
        }

        /// <summary>
        /// Same reassignment for OperatorMPDs.
        /// </summary>
        private static void DefaultOperatorMPDsToMaster(CommonModelContext context, Organization organization, Configuration config)
        {
            var count = context.OperatorMPDs.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).Count();

            if (count > 0)
            {
                var items = context.OperatorMPDs.Where(x => x.OrganizationId == null || x.OrganizationGuid == Guid.Empty).ToList();

                items.ForEach(x =>
                {
                    x.OrganizationId = organization.OrganizationId;
                    x.OrganizationGuid = organization.OrganizationGuid;
                });

                context.SaveChanges();

                config.Log(new LogEntry(LoggingEventType.Information, "CommonModelContext:Seed/Migrate - Migrated MPDs"));
            }
        }

        /// <summary>
        /// Ensure each type object in the system has a valid ExternalId set, otherwise create one.  This is mainly needed for
        /// migration and for softshares where most object types auto-populate it.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="config"></param>
        public static void EnsureAllEntitiesHaveExternalIds(CommonModelContext context, Configuration config)
        {
            // Thirteen entity sets are processed one after another, each with its own query, log
            // lines and SaveChanges, so a failure in one set leaves the sets before it already
            // saved.
            DefaultExternalIdsForEntities(context, config, context.AccessProfiles, x => x.ExternalId, "AccessProfiles");
            DefaultExternalIdsForEntities(context, config, context.Calendars, x => x.ExternalId, "Calendars");
            DefaultExternalIdsForEntities(context, config, context.Controllers, x => x.ExternalId, "Controllers");
            DefaultExternalIdsForEntities(context, config, context.Credentials, x => x.ExternalId, "Credentials");
            DefaultExternalIdsForEntities(context, config, context.Doors, x => x.ExternalId, "Doors");
            DefaultExternalIdsForEntities(context, config, context.DoorGroups, x => x.ExternalId, "DoorGroups");
            DefaultExternalIdsForEntities(context, config, context.Locations, x => x.ExternalId, "Locations");
            DefaultExternalIdsForEntities(context, config, context.OperatorMPDs, x => x.ExternalId, "OperatorMPDs");
            DefaultExternalIdsForEntities(context, config, context.Organizations, x => x.ExternalId, "Organizations");
            DefaultExternalIdsForEntities(context, config, context.TimeSchedules, x => x.ExternalId, "TimeSchedules");
            DefaultExternalIdsForEntities(context, config, context.TimeIntervals, x => x.ExternalId, "TimeIntervals");
            DefaultExternalIdsForEntities(context, config, context.Users, x => x.ExternalId, "Users");
            DefaultExternalIdsForEntities(context, config, context.SystemSchedules, x => x.ExternalId, "SystemSchedules");
        }

        /// <summary>
        /// Update any entity of type <typeparamref name="TEntity"/> that has a null or empty external id with a randomized Guid.
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to update.</typeparam>
        /// <param name="context">The database context.</param>
        /// <param name="config">The configuration.</param>
        /// <param name="dbSet">The entity set to operate on.</param>
        /// <param name="externalIdSelector">An expression onto the entity's ExternalId property.</param>
        /// <param name="entityName">The entity name used in log messages.</param>
        private static void DefaultExternalIdsForEntities<TEntity>(CommonModelContext context, Configuration config, DbSet<TEntity> dbSet, Expression<Func<TEntity, string>> externalIdSelector, string entityName) where TEntity : class
        {
            // The filter is built as an expression tree so that Entity Framework can translate it
            // to SQL. The selector's own parameter is reused, because a lambda whose body refers
            // to a different parameter object would not be bound.
            var parameter = externalIdSelector.Parameters[0];
            var property = externalIdSelector.Body;
            // The one-argument string.IsNullOrEmpty overload is found by reflection and wrapped
            // around the selector body, giving x => string.IsNullOrEmpty(x.ExternalId).
            var methodInfo = typeof(string).GetMethod(nameof(string.IsNullOrEmpty), new[] { typeof(string) });
            var callExpression = Expression.Call(methodInfo, property);
            var lambda = Expression.Lambda<Func<TEntity, bool>>(callExpression, parameter);

            // Only rows with a null or empty ExternalId are loaded; rows that already have one are
            // never read or changed.
            var items = dbSet.Where(lambda).ToList();

            config.Log(new LogEntry(LoggingEventType.Information, $"CommonModelContext:Seed/Migrate - Ensuring all {entityName} have an external id"));

            // The selector is checked only after the query has run, so a selector that is not a
            // plain property access, such as a field or a computed expression, throws after the
            // matching rows have been loaded.
            var memberExpression = externalIdSelector.Body as MemberExpression;
            if (memberExpression == null || (!(memberExpression.Member is PropertyInfo)))
            {
                throw new ArgumentException("The ExternalId selector must point to a valid property.");
            }

            // Setting the value through PropertyInfo lets this one generic method write the
            // ExternalId of any entity type.
            var propertyInfo = (PropertyInfo)memberExpression.Member;

            foreach (var item in items)
            {
                // Each row gets its own new Guid as text. For example, three Doors with null and
                // one with an empty ExternalId receive four distinct values.
                propertyInfo.SetValue(item, Guid.NewGuid().ToString());
            }

            config.Log(new LogEntry(LoggingEventType.Information, $"CommonModelContext:Seed/Migrate - Updated ExternalIds for {items.Count} {entityName}"));

            // Saved once per entity set; when nothing matched, there are no changes to save.
            context.SaveChanges();
        }

        /// <summary>
        /// Demo mode is on only if the "Sytaro" config section is a name/value collection and its
        /// "isdemo" entry is exactly the lower-case "true". A missing section or entry, any other
        /// spelling, or any exception while reading the config gives false.
        /// </summary>
        private static bool getIsDemo()
        {
            try
            {
                NameValueCollection configBlock = ConfigurationManager.GetSection("Sytaro") as NameValueCollection;
                return configBlock?["isdemo"] == "true";
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Demo seeding depends on CreateMasterOrganization having run first. It reads the static
        /// Always and Never names and expects those schedules to exist; otherwise the id lookups
        /// dereference a null result and throw.
        /// </summary>
        public static void seedForDemo(CommonModelContext context)
        {
            addDummyUserWithTestCredentials(context);
        }

        /// <summary>
        /// Builds a linked demo data set in dependency order: schedules, calendars and events, an
        /// access profile, door groups, a location, doors, users, credentials and privileges. Each
        /// stage upserts by a natural name, saves, then reads the rows back by name to get the
        /// database ids the next stage needs, so a rerun updates the same rows instead of
        /// duplicating them.
        /// </summary>
        private static void addDummyUserWithTestCredentials(CommonModelContext context)
        {
            // One fixed expiry date is shared by all seven demo credentials.
            DateTime credExpires = new DateTime(2050, 1, 1);

            // These names are both the AddOrUpdate keys and the lookup keys for the read-backs
            // below.
            string timescheduleSometimes = "Sometimes",
                    accessProfileName = "Demo Access Profile",
                    doorGroupName1 = "Demo Door Group 1",
                    doorGroupName2 = "Demo Door Group 2",
                    calendarNameEmpty = "Empty Demo Calendar",
                    calendarNameFull = "Full Demo Calendar",
                    doorName = "Demo Door",
                    doorName2 = "Demo Door 2",
                    demoUserName1 = "demouser1",
                    demoUserName2 = "demouser2";

            // The demo schedule is created without an organization, so a later run of
            // DefaultTimeSchedulesToMaster would assign it to the master.
            context.TimeSchedules.AddOrUpdate(x => x.Name, new TimeSchedule[]
            {
                new TimeSchedule
                {
                    Name = timescheduleSometimes,
                    IsDefault = false,
                    Notes = "sometimes",
                    TimeIntervals = new List<TimeInterval> {
                         new TimeInterval
                            {
                                // Starting at minute 660 and lasting 600 minutes gives 11:00 to
                                // 21:00 (660 + 600 = 1260 minutes), on Monday to Friday only.
                                Duration = 600,
                                StartTimeMinutes = 660, // 11:00 AM
                                Sunday = false,
                                Monday = true,
                                Tuesday = true,
                                Wednesday = true,
                                Thursday = true,
                                Friday = true,
                                Saturday = false,
                                Holiday = false,
                                SpecialDay1 = false,
                                SpecialDay2 = false
                            }
                        }
                }
            });
            context.SaveChanges();

            // The ids are read after the save because the doors and privileges below refer to
            // schedules by id.
            int alwaysId = context.TimeSchedules.Where(x => x.Name == TIMESCHEDULE_ALWAYS).FirstOrDefault().TimeScheduleId;
            int sometimesId = context.TimeSchedules.Where(x => x.Name == timescheduleSometimes).FirstOrDefault().TimeScheduleId;
            int neverId = context.TimeSchedules.Where(x => x.Name == TIMESCHEDULE_NEVER).FirstOrDefault().TimeScheduleId;

            // Two calendars: the empty one is flagged IsDefault, and the full one receives the
            // events below.
            context.Calendars.AddOrUpdate(x => x.Name, new Calendar[]
            {
                new Calendar
                {
                    Name = calendarNameEmpty,
                    Notes = "Empty Demo Calendar",
                    IsDefault = true
                },
                new Calendar
                {
                    Name = calendarNameFull,
                    Notes = "Full Demo Calendar"
                }
            });
            context.SaveChanges();

            int emptyCalendarId = context.Calendars.Where(x => x.Name == calendarNameEmpty).FirstOrDefault().CalendarId;
            int fullCalendarId = context.Calendars.Where(x => x.Name == calendarNameFull).FirstOrDefault().CalendarId;

            // Fifteen one-day events spaced three days apart. Event i starts i*3 days after the
            // base date and ends one second before the following midnight, so event 2 runs on day
            // 6 from 00:00:00 to 23:59:59.
            CalendarEvent[] calEvents = new CalendarEvent[15];
            for (int i = 0; i < calEvents.Length; i++)
            {
                calEvents[i] = new CalendarEvent
                {
                    Name = "Event_" + i,
                    CalendarId = fullCalendarId,
                    StartDateTime = new DateTime(2016, 11, 25).AddDays(i * 3),
                    EndDateTime = new DateTime(2016, 11, 25).AddDays((i * 3) + 1).AddSeconds(-1)
                };
            }
            // Events are matched by Name alone (Event_0 to Event_14) and are written by the
            // SaveChanges after the access profile, not here.
            context.CalendarEvents.AddOrUpdate(x => x.Name, calEvents);

            context.AccessProfiles.AddOrUpdate(x => x.Name, new AccessProfile[]
            {
                new AccessProfile
                {
                    Name = accessProfileName,
                    Notes = "An access profile created for demo use."
                }
            });
            // This save also stores the calendar events added above.
            context.SaveChanges();
            AccessProfile demoAccess = context.AccessProfiles.Where(x => x.Name == accessProfileName)
                                    .FirstOrDefault();

            context.DoorGroups.AddOrUpdate(x => x.DoorGroupName, new DoorGroup[]
            {
                new DoorGroup
                {
                    DoorGroupName = doorGroupName1,
                    Notes = "A door group created for demo use."
                },
                new DoorGroup
                {
                    DoorGroupName = doorGroupName2,
                    Notes = "A door group created for demo use."
                }
            });
            context.SaveChanges();
            DoorGroup demoDoorGroup1 = context.DoorGroups.Where(x => x.DoorGroupName == doorGroupName1).FirstOrDefault();
            DoorGroup demoDoorGroup2 = context.DoorGroups.Where(x => x.DoorGroupName == doorGroupName2).FirstOrDefault();

            string locationName = "Demo Location";
            context.Locations.AddOrUpdate(x => x.LocationName, new Location[]
            {
                new Location
                {
                    LocationName = locationName,
                    AddressLine1 = "123 Maple Road",
                    AddressLine2 = "Suite 100",
                    City = "Denver",
                    State = "Colorado",
                    Country = "USA",
                    PostalCode = "80222"
                }
            });
            context.SaveChanges();
            // The location is read back so both doors can point at its id.
            Location demoLocation = context.Locations.Where(x => x.LocationName == locationName).FirstOrDefault();

            // Door 1 takes the empty calendar and the Never schedule for unlock; door 2 takes the
            // full calendar and the Sometimes schedule for unlock. Both use Always for card-only
            // and Never for toggle-enable.
            context.Doors.AddOrUpdate(x => x.Name, new Door[]
            {
                new Door
                {
                    Name = doorName,
                    Notes = "A door created for demo use with an empty calendar.",
                    CalendarId = emptyCalendarId,
                    UnlockTimeScheduleId = neverId,
                    CardOnlyTimeScheduleId = alwaysId,
                    ToggleEnableTimeScheduleId = neverId,
                    LocationId = demoLocation.LocationId
                },
                new Door
                {
                    Name = doorName2,
                    Notes = "A door created for demo use with an more settings.",
                    CalendarId = fullCalendarId,
                    UnlockTimeScheduleId = sometimesId,
                    CardOnlyTimeScheduleId = alwaysId,
                    ToggleEnableTimeScheduleId = neverId,
                    LocationId = demoLocation.LocationId
                }
            });
            context.SaveChanges();
            Door door1 = context.Doors.Where(x => x.Name == doorName).FirstOrDefault();
            Door door2 = context.Doors.Where(x => x.Name == doorName2).FirstOrDefault();
            // Both doors go into both demo groups; these membership links are saved by the
            // SaveChanges after the users.
            Door[] demoDoors = new Door[] { door1, door2 };
            foreach (Door door in demoDoors)
            {
                // The check by DoorId skips doors already in the group, so a rerun does not add a
                // second link.
                if (demoDoorGroup1.AssignedDoors.Select(d => d.DoorId).Where(did => did.Equals(door.DoorId)).Count() == 0)
                    demoDoorGroup1.AssignedDoors.Add(door);
                if (demoDoorGroup2.AssignedDoors.Select(d => d.DoorId).Where(did => did.Equals(door.DoorId)).Count() == 0)
                    demoDoorGroup2.AssignedDoors.Add(door);
            }

            // Two users matched by UserName; they differ only in name and ExtendedOpening, which
            // the credential notes refer to.
            context.Users.AddOrUpdate(x => x.UserName, new User[]
            {
                new User
                {
                    UserName = demoUserName1,
                    FirstName = "Demo",
                    LastName = "User1",
                    KeyPadCode = "1234",
                    Email = "demo.user1@demo-site.example",
                    ExtendedOpening = false,
                    Blocked = false
                },
                new User
                {
                    UserName = demoUserName2,
                    FirstName = "Demo Extended",
                    LastName = "User2",
                    KeyPadCode = "1234",
                    Email = "demo.user2@demo-site.example",
                    ExtendedOpening = true,
                    Blocked = false
                }
            });
            // After this save the users are read back for the UserId values that the credentials
            // need.
            context.SaveChanges();
            User demoUser1 = context.Users.Where(u => u.UserName == demoUserName1).FirstOrDefault();
            User demoUser2 = context.Users.Where(u => u.UserName == demoUserName2).FirstOrDefault();

            // Because the credential names are the upsert keys, renaming one here creates a new
            // credential on the next run instead of updating the old one.
            string credentialName1 = "Demo Credential - Simple";
            string credentialName2 = "Demo Credential - Simple Extended";
            string credentialName3 = "Demo Credential - Pass Through";
            string credentialName4 = "Demo Credential - Lockdown";
            string credentialName5 = "Demo Credential - Toggle";
            string credentialName6 = "Demo Credential - First-In";
            string credentialName7 = "Demo Credential - Direct and 2 Groups";

            // Every credential belongs to demo user 1 except the second, which belongs to demo
            // user 2 so that it carries that user's ExtendedOpening.
            context.Credentials.AddOrUpdate(x => x.Name, new Credential[]
            {
                new Credential
                {
                    Name = credentialName1,
                    ExpirationDate = credExpires,
                    UserId = demoUser1.UserId,
                    Notes = "A simple credential with one direct privilege to the demo door. It has all attributes set to false and a time schedule of always. ExtendedOpening is false."
                },
                new Credential
                {
                    Name = credentialName2,
                    ExpirationDate = credExpires,
                    UserId = demoUser2.UserId,
                    Notes = "A simple credential with one direct privilege to the demo door. It has all attributes set to false and a time schedule of always. ExtendedOpening is true."
                },
                new Credential
                {
                    Name = credentialName3,
                    ExpirationDate = credExpires,
                    UserId = demoUser1.UserId,
                    Notes = "A pass through credential with one direct privilege to the demo door and a time schedule of always. ExtendedOpening is false."
                },
                new Credential
                {
                    Name = credentialName4,
                    ExpirationDate = credExpires,
                    UserId = demoUser1.UserId,
                    Notes = "A lockdown credential with one direct privilege to the demo door and a time schedule of always. ExtendedOpening is false."
                },
                new Credential
                {
                    Name = credentialName5,
                    ExpirationDate = credExpires,
                    UserId = demoUser1.UserId,
                    Notes = "A toggle credential with one direct privilege to the demo door and a time schedule of always. ExtendedOpening is false."
                },
                new Credential
                {
                    Name = credentialName6,
                    ExpirationDate = credExpires,
                    UserId = demoUser1.UserId,
                    Notes = "A first-in credential with one direct privilege to the demo door and a time schedule of always. ExtendedOpening is false."
                },
                new Credential
                {
                    Name = credentialName7,
                    ExpirationDate = credExpires,
                    UserId = demoUser1.UserId,
                    Notes = "A credential with access 3 ways."
                }
            });
            // The credentials are read back by name for the CredentialId values the privileges
            // need.
            context.SaveChanges();
            Credential credential1 = context.Credentials.Where(c => c.Name == credentialName1).FirstOrDefault();
            Credential credential2 = context.Credentials.Where(c => c.Name == credentialName2).FirstOrDefault();
            Credential credential3 = context.Credentials.Where(c => c.Name == credentialName3).FirstOrDefault();
            Credential credential4 = context.Credentials.Where(c => c.Name == credentialName4).FirstOrDefault();
            Credential credential5 = context.Credentials.Where(c => c.Name == credentialName5).FirstOrDefault();
            Credential credential6 = context.Credentials.Where(c => c.Name == credentialName6).FirstOrDefault();
            Credential credential7 = context.Credentials.Where(c => c.Name == credentialName7).FirstOrDefault();

            // For each of the two doors, one privilege per credential is upserted, keyed by
            // credential and door, giving 14 rows. Credentials 3 to 6 each set a single flag
            // (PassThrough, Lockdown, Toggle, FirstPersonIn), and credential 7 sets FirstPersonIn.
            foreach (var door in demoDoors)
            {
                context.CredentialDoorPrivileges.AddOrUpdate(x => new { x.CredentialId, x.DoorId }, new CredentialDoorPrivilege[]
                {
                    new CredentialDoorPrivilege
                    {
                        // Every door and door group privilege here uses the Always schedule id
                        // read earlier.
                        CredentialId= credential1.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = false,
                        PassThrough = false,
                        Toggle = false,
                        Lockdown = false
                    },
                    new CredentialDoorPrivilege
                    {
                        CredentialId= credential2.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = false,
                        PassThrough = false,
                        Toggle = false,
                        Lockdown = false
                    },
                    new CredentialDoorPrivilege
                    {
                        CredentialId= credential3.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = false,
                        PassThrough = true,
                        Toggle = false,
                        Lockdown = false
                    },
                    new CredentialDoorPrivilege
                    {
                        CredentialId= credential4.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = false,
                        PassThrough = false,
                        Toggle = false,
                        Lockdown = true
                    },
                    new CredentialDoorPrivilege
                    {
                        CredentialId= credential5.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = false,
                        PassThrough = false,
                        Toggle = true,
                        Lockdown = false
                    },
                    new CredentialDoorPrivilege
                    {
                        CredentialId= credential6.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = true,
                        PassThrough = false,
                        Toggle = false,
                        Lockdown = false
                    },
                    new CredentialDoorPrivilege
                    {
                        CredentialId= credential7.CredentialId,
                        DoorId = door.DoorId,
                        TimeScheduleId = alwaysId,
                        FirstPersonIn = true,
                        PassThrough = false,
                        Toggle = false,
                        Lockdown = false
                    },
                 });
            }

            // Credential 7 also gets privileges on both door groups with different flags:
            // PassThrough and Lockdown on group 1, FirstPersonIn and Toggle on group 2. Since each
            // door is in both groups, it reaches each door three ways.
            context.CredentialDoorGroupPrivileges.AddOrUpdate(x => new { x.CredentialId, x.DoorGroupId }, new CredentialDoorGroupPrivilege[]
            {
                new CredentialDoorGroupPrivilege
                {
                    CredentialId= credential7.CredentialId,
                    DoorGroupId = demoDoorGroup1.DoorGroupId,
                    TimeScheduleId = alwaysId,
                    FirstPersonIn = false,
                    PassThrough = true,
                    Toggle = false,
                    Lockdown = true
                },
                new CredentialDoorGroupPrivilege
                {
                    CredentialId= credential7.CredentialId,
                    DoorGroupId = demoDoorGroup2.DoorGroupId,
                    TimeScheduleId = alwaysId,
                    FirstPersonIn = true,
                    PassThrough = false,
                    Toggle = true,
                    Lockdown = false
                }
            });
        }
    }
}
