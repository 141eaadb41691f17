/*
 * Entity Framework 6 context for the access-control data model: it exposes one DbSet per stored
 * entity and fixes each entity's key, unmapped members, lengths, indexes and relationships in
 * OnModelCreating. Before the first instance is built, the static constructor turns off the
 * database initializer and constructs the migrations Configuration once per process. Each instance
 * then opens its own connection, built from the "CommonModelContext" connection string with a pool
 * size of 200 filled in where the builder reads 0, and takes its command timeout from appSettings.
 * SaveChanges stamps UTC created and modified times on added or modified entities before writing.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Annotations;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Sytaro.Data.Contexts
{
    public class CommonModelContext : DbContext
    {
        /// <summary>
        /// Disposing the context also disposes this connection because the base constructor is
        /// passed true for contextOwnsConnection. With lazy loading and proxies off, entities are
        /// plain instances, and their navigation properties stay empty unless a query loads them
        /// with Include or they are loaded explicitly.
        /// </summary>
        public CommonModelContext()
            : base(GetConnectionWithDefaultMaxPoolSize(), true)
        {
            // Disable lazy loading.
            Configuration.LazyLoadingEnabled = false;

            // Disable creation of proxies.
            Configuration.ProxyCreationEnabled = false;

            // The value is in seconds and applies to every command this instance sends.
            Database.CommandTimeout = GetCommandTimeoutFromConfigOrDefault();
        }

        private static object locker = new object();

        /// <summary>
        /// The first context built in a process brings the database to the latest migration and seeds
        /// it: the migrations Configuration does both when it is constructed. Only those migrations
        /// change the schema, so no database initializer runs for this context.
        /// </summary>
        static CommonModelContext()
        {
            // With a null initializer, EF neither creates nor checks the database when the context
            // is first used, so schema changes come only from the migrations.
            Database.SetInitializer<CommonModelContext>(null);
            lock (locker)
            {
                // If this constructor throws, Initialized stays false, and the static constructor
                // fails with it; every later use of the type in the same AppDomain then throws
                // TypeInitializationException.
                new Migrations.Configuration();
                // Only set after the migrations Configuration constructs without throwing.
                Initialized = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the CommonModelContext has been successfully initialized or not.
        /// </summary>
        public static bool Initialized { get; private set; }

        // Entities
        public DbSet<AccessProfile> AccessProfiles { get; set; }

        public DbSet<AccessProfileDoorPrivilege> AccessProfileDoorPrivileges { get; set; }

        public DbSet<AccessProfileDoorGroupPrivilege> AccessProfileDoorGroupPrivileges { get; set; }

        public DbSet<CredentialDoorPrivilege> CredentialDoorPrivileges { get; set; }

        public DbSet<CredentialDoorGroupPrivilege> CredentialDoorGroupPrivileges { get; set; }

        public DbSet<Calendar> Calendars { get; set; }

        public DbSet<CalendarEvent> CalendarEvents { get; set; }

        public DbSet<Credential> Credentials { get; set; }

        public DbSet<DoorGroup> DoorGroups { get; set; }

        public DbSet<Door> Doors { get; set; }

        public DbSet<DoorExtendedProperties> DoorExtendedProperties { get; set; }

        public DbSet<Location> Locations { get; set; }

        public DbSet<DoorKey> DoorKeys { get; set; }

        public DbSet<DoorViCameras> DoorViCameras { get; set; }

        public DbSet<DoorUpdateInfoCache> DoorUpdateInfoCaches { get; set; }

        public DbSet<TimeInterval> TimeIntervals { get; set; }

        public DbSet<TimeSchedule> TimeSchedules { get; set; }

        public DbSet<User> Users { get; set; }

        public DbSet<OperatorMPD> OperatorMPDs { get; set; }

        public DbSet<Controller> Controllers { get; set; }

        public DbSet<FirmwareFile> FirmwareFiles { get; set; }

        public DbSet<WrittenPrivilege> WrittenPrivileges { get; set; }

        public DbSet<AuditLog> AuditLogs { get; set; }

        public DbSet<AuditLogBuffer> AuditLogBuffers { get; set; }

        public DbSet<Media> Medias { get; set; }

        public DbSet<License> Licenses { get; set; }

        public DbSet<Organization> Organizations { get; set; }

        /// <summary>
        /// The set is named Notifications, but it holds NotificationTrigger entities, keyed by
        /// NotificationId below.
        /// </summary>
        public DbSet<NotificationTrigger> Notifications { get; set; }

        public DbSet<Recipient> Recipients { get; set; }

        public DbSet<NotificationDoorGroup> NotificationDoorGroups { get; set; }

        public DbSet<NotificationDoor> NotificationDoors { get; set; }

        public DbSet<DeliverySchedule> DeliverySchedules { get; set; }

        public DbSet<NotificationEvent> NotificationEvents { get; set; }

        public DbSet<MobileCredentialChange> MobileCredentialChanges { get; set; }

        public DbSet<MobileCredentialReservation> MobileCredentialReservations { get; set; }

        public DbSet<MobileCredentialSettings> MobileCredentialSettings { get; set; }

        public DbSet<MobileCredentialStatus> MobileCredentialStatus { get; set; }

        public DbSet<DeviceAction> DeviceActions { get; set; }

        public DbSet<SystemSchedule> SystemSchedules { get; set; }

        public DbSet<AuditPullScheduleFilter> AuditPullScheduleFilters { get; set; }

        public DbSet<ControllerAuxInputTrigger> ControllerAuxInputTriggers { get; set; }

        public DbSet<OrganizationCredentialUser> OrganizationCredentialUsers { get; set; }

        public DbSet<UserGroup> UserGroups { get; set; }

        public DbSet<UserGroupUser> UserGroupUsers { get; set; }

        public DbSet<AssistanceButtonConfiguration> AssistanceButtonConfigurations { get; set; }

        public DbSet<UserGroupAssistanceButton> UserGroupAssistanceButtons { get; set; }

        public DbSet<AssistanceActionNotification> AssistanceActionNotifications { get; set; }

        public DbSet<NotificationAssistanceButtonTrigger> NotificationAssistanceButtonTriggers { get; set; }

        /// <summary>
        /// Nearly every entity gets an explicit key, and its EntityId and EntityName members are
        /// left out of the mapping, so neither becomes a column. Any configuration added for a new
        /// entity needs the same pattern, or EF will try to store those members.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Ignoring these types also leaves unmapped any entity property typed as
            // ExtensionDataObject or IIdentifiableEntity, so EF never treats them as entities or
            // related tables.
            modelBuilder.Ignore<ExtensionDataObject>();
            modelBuilder.Ignore<IIdentifiableEntity>();

            modelBuilder.Entity<User>()
                .HasKey(e => e.UserId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            // A User may have no Portrait, so the relationship is nullable on the user's side.
            modelBuilder.Entity<User>()
                .HasOptional(u => u.Portrait);

            modelBuilder.Entity<AccessProfile>()
                .HasKey(e => e.AccessProfileId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<AccessProfileDoorGroupPrivilege>()
                .HasKey(e => e.AccessProfileDoorGroupPrivilegeId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<AccessProfileDoorPrivilege>()
                .HasKey(e => e.AccessProfileDoorPrivilegeId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<CredentialDoorPrivilege>()
                .HasKey(e => e.CredentialDoorPrivilegeId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<CredentialDoorGroupPrivilege>()
                .HasKey(e => e.CredentialDoorGroupPrivilegeId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<Calendar>()
                .HasKey(e => e.CalendarId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<CalendarEvent>()
                .HasKey(e => e.CalendarEventId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<NotificationTrigger>()
                .HasKey(e => e.NotificationId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<Recipient>()
                .HasKey(e => e.RecipientId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<NotificationDoorGroup>()
                .HasKey(e => e.NotificationDoorGroupId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<NotificationDoor>()
                .HasKey(e => e.NotificationDoorId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<NotificationEvent>()
                .HasKey(e => e.NotificationEventId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<DeviceAction>()
                .HasKey(e => e.DeviceActionId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<ControllerAuxInputTrigger>()
                .HasKey(e => e.ControllerAuxInputTriggerId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<SystemSchedule>()
                .HasKey(e => e.SystemScheduleId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<AuditPullScheduleFilter>()
                .HasKey(e => e.AuditPullScheduleFilterId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<DeliverySchedule>()
                .HasKey(e => e.DeliveryScheduleId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            // EncodedId is stored as a decimal with 20 digits and no fraction. For example,
            // 18446744073709551615 fits in it, but any fractional part is lost.
            modelBuilder.Entity<Credential>()
                .HasKey(e => e.CredentialId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName)
                .Property(x => x.EncodedId)
                .HasPrecision(20, 0);

            modelBuilder.Entity<DoorGroup>()
                .HasKey(e => e.DoorGroupId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            // DoorExtendedProperties shares the Door's key. HasUpdates is not stored, so after a
            // load it only holds whatever the class gives it by default.
            modelBuilder.Entity<DoorExtendedProperties>()
                .HasKey(e => e.DoorId)
                .Ignore(e => e.HasUpdates)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            // In this one-to-one relationship, DoorExtendedProperties.DoorId is both the primary
            // key and the foreign key to Door. A Door may have no extended properties, but an
            // extended-properties row cannot exist without its Door.
            modelBuilder.Entity<DoorExtendedProperties>()
                .HasRequired(e => e.Door)
                .WithOptional(e => e.DoorExtendedProperties);

            modelBuilder.Entity<Door>()
                .HasKey(e => e.DoorId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<DoorKey>()
                .HasKey(e => e.DoorKeyId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            // DoorViCameras is also keyed by DoorId, which allows at most one row per door id. No
            // relationship to Door is configured here.
            modelBuilder.Entity<DoorViCameras>()
                .HasKey(e => e.DoorId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<DoorUpdateInfoCache>()
                .HasKey(e => e.DoorUpdateInfoCacheId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<Location>()
                .HasKey(e => e.LocationId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<TimeSchedule>()
                .HasKey(e => e.TimeScheduleId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<TimeInterval>()
                .HasKey(e => e.TimeIntervalId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<AuditLog>()
                .HasKey(e => e.AuditLogId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<AuditLogBuffer>()
                .HasKey(e => e.AuditLogBufferGuid)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);
            // The database generates the Guid key on insert, and EF reads it back after
            // SaveChanges, so any value set in code before adding is not sent.
            modelBuilder.Entity<AuditLogBuffer>()
                .Property(p => p.AuditLogBufferGuid)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The 16-character limit keeps ComCode indexable, since SQL Server cannot use an
            // nvarchar(max) column as an index key. Because the index is unique, saving a second
            // OperatorMPD with the same ComCode fails in the database with an update exception.
            modelBuilder.Entity<OperatorMPD>()
                .HasKey(e => e.OperatorMPDId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName)
                .Property(e => e.ComCode)
                .HasMaxLength(16)
                .HasColumnAnnotation(
                    "Index",
                    new IndexAnnotation(new IndexAttribute { IsUnique = true }));

            // This is the same rule as for OperatorMPD: the ComCode of each Controller must be
            // unique and at most 16 characters.
            modelBuilder.Entity<Controller>()
                .HasKey(e => e.ControllerId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName)
                .Property(e => e.ComCode)
                .HasMaxLength(16)
                .HasColumnAnnotation(
                                    "Index",
                    new IndexAnnotation(new IndexAttribute { IsUnique = true }));

            // Each firmware RawVersion string may appear only once, up to 100 characters.
            modelBuilder.Entity<FirmwareFile>()
                .HasKey(e => e.ControllerFirmwareId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName)
                .Property(e => e.RawVersion)
                .HasMaxLength(100)
                .HasColumnAnnotation(
                    "Index",
                    new IndexAnnotation(new IndexAttribute { IsUnique = true }));

            modelBuilder.Entity<WrittenPrivilege>()
                .HasKey(e => e.WrittenPrivilegeId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<Media>()
                .HasKey(e => e.MediaId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<License>()
                .HasKey(e => e.LicenseId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            // ItemGuid is not stored on Organization. OrganizationGuid, which is indexed below, is
            // the persisted Guid.
            modelBuilder.Entity<Organization>()
                .HasKey(e => e.OrganizationId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName)
                .Ignore(e => e.ItemGuid);

            // A null ParentId marks a top-level organization.
            modelBuilder.Entity<Organization>()
                .Property(x => x.ParentId).IsOptional();

            // This self-reference builds the organization tree: each child points to its parent
            // through ParentId, and Parent and Children are the two ends of the same foreign key.
            modelBuilder.Entity<Organization>()
                .HasMany(x => x.Children)
                .WithOptional(x => x.Parent)
                .HasForeignKey(x => x.ParentId);

            // The index is given the name IX_OrganizationGuid, with this column at position 1. The
            // unique constraint rejects two organizations with the same Guid.
            modelBuilder.Entity<Organization>()
                .Property(x => x.OrganizationGuid)
                .HasColumnAnnotation("Index", new IndexAnnotation(new IndexAttribute("IX_OrganizationGuid", 1) { IsUnique = true }));

            modelBuilder.Entity<MobileCredentialChange>()
                .HasKey(e => e.MobileCredentialChangeId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<MobileCredentialReservation>()
                .HasKey(e => e.MobileCredentialReservationId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<MobileCredentialSettings>()
                .HasKey(e => e.MobileCredentialSettingsId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            modelBuilder.Entity<MobileCredentialStatus>()
                .HasKey(e => e.MobileCredentialStatusId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);

            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Unlike GetConnectionWithDefaultMaxPoolSize, this always uses the SqlClient builder and
        /// sets Max Pool Size to 200, replacing any value in the configured string.
        /// </summary>
        private static string GetConnectionStringWithMaxPoolSize()
        {
            string connectionString =
                ConfigurationManager.ConnectionStrings["CommonModelContext"]?.ConnectionString;
            var connectionStringBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString)
            {
                MaxPoolSize = 200
            };

            return connectionStringBuilder.ConnectionString;
        }

        public override int SaveChanges()
        {
            // The query runs when the foreach enumerates it. Entries() also runs change detection
            // under EF's default settings, which matters here: without proxies, an edited property
            // only makes its entity Modified once changes are detected.
            IEnumerable<System.Data.Entity.Infrastructure.DbEntityEntry> modified = ChangeTracker.Entries().Where(x => x.Entity is IDateTrackable)
                .Where(x => x.State == EntityState.Modified || x.State == EntityState.Added);
            // Taking the time once gives every entity saved in this call the same created and
            // modified stamp.
            DateTime now = DateTime.UtcNow;
            foreach (var entry in modified)
            {
                // Added entities always get a new creation time. A Modified entity gets one only
                // if CreatedDateTime still holds DateTime.MinValue. For example, an entity
                // attached and marked Modified with its creation time never set gets now, while
                // one loaded with its stored time keeps it.
                if (entry.State == EntityState.Added || ((IDateTrackable)entry.Entity).CreatedDateTime == DateTime.MinValue)
                {
                    ((IDateTrackable)entry.Entity).CreatedDateTime = now;
                }

                ((IDateTrackable)entry.Entity).ModifiedDateTime = now;
            }

            // The timestamps are assigned before the base save so they are written in the same
            // INSERT or UPDATE.
            return base.SaveChanges();
        }

        /// <summary>
        /// Builds the connection of the "CommonModelContext" connection string with the ADO.NET provider
        /// that its providerName names; the context owns and opens it.
        /// </summary>
        private static DbConnection GetConnectionWithDefaultMaxPoolSize()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["CommonModelContext"];
            string connectionString = settings?.ConnectionString;
            // A missing entry or an empty string stops construction of the context here with a
            // configuration error.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ConfigurationErrorsException("The connection string 'CommonModelContext' was not found in the configuration file.");
            }

            // The provider comes from the entry's providerName, so the connection type follows the
            // configuration rather than being fixed to one provider.
            DbProviderFactory factory = DbProviderFactories.GetFactory(settings.ProviderName);
            DbConnectionStringBuilder connectionStringBuilder = factory.CreateConnectionStringBuilder();
            connectionStringBuilder.ConnectionString = connectionString;
            // Reflection keeps this independent of the provider. Builders without a MaxPoolSize
            // property are left unchanged.
            PropertyInfo maxPoolSize = connectionStringBuilder.GetType().GetProperty("MaxPoolSize");
            // Only a value read as 0 is replaced with 200. For example, "Max Pool Size=50" in the
            // configured string stays 50.
            if (maxPoolSize != null && (int)maxPoolSize.GetValue(connectionStringBuilder) == 0)
            {
                maxPoolSize.SetValue(connectionStringBuilder, 200);
            }

            // The connection is created unopened. The pool setting takes effect through the
            // rebuilt connection string assigned next.
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionStringBuilder.ConnectionString;
            return connection;
        }

        /// <summary>
        /// Gets the command timeout from configuration or default.
        /// </summary>
        private static int GetCommandTimeoutFromConfigOrDefault()
        {
            // Database.CommandTimeout takes this value in seconds.
            int defaultTimeout = 60;
            int configTimeout = 0;
            string config = ConfigurationManager.AppSettings["CommandTimeout"];
            // The key holds seconds. For example, "90" gives 90, and "0" is returned as 0. A
            // missing key or a value such as "abc" does not parse, so the default of 60 is used.
            if (int.TryParse(config, out configTimeout))
            {
                return configTimeout;
            }
            else
            {
                return defaultTimeout;
            }
        }
    }
}
