/*
 * Defines the Entity Framework 6 migration metadata for the initial schema and the rollback that
 * removes every table it names. EF reads Id, Source and Target through IMigrationMetadata to place
 * this migration in its history and to compare a stored model snapshot with the current model;
 * Target comes from the embedded resources loaded by the Resources field. Down runs in three
 * phases that must stay in this order: foreign keys are dropped first, then indexes, then tables,
 * so no listed constraint still points at a table when it is dropped.
 */
namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// ResourceManager keyed by this type looks up the resource set named after InitialCreate's
        /// full type name, so the embedded resources must keep that name for Target to resolve.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));
        
        /// <summary>
        /// EF stores this string as the migration's id in its history table and orders migrations
        /// by it, so once applied it must not change or EF will treat the migration as new and
        /// pending.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201705081533097_InitialCreate"; }
        }
        
        /// <summary>
        /// No source model snapshot is supplied; only the resulting model is carried by this
        /// migration.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        /// <summary>
        /// The "Target" resource entry holds the model snapshot after this migration, which EF
        /// compares with the current model to detect pending model changes; the entry must exist in
        /// the embedded resources.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        /// <summary>
        /// Called by EF when rolling the database back past this migration; each step removes one
        /// named constraint, index or table, and the order below decides whether the drops succeed.
        /// </summary>
        public override void Down()
        {
            // DoorUpdateInfoCaches links to Doors through a column carrying its own id name, so
            // this constraint must go before either table can be dropped.
            DropForeignKey("dbo.DoorUpdateInfoCaches", "DoorUpdateInfoCacheId", "dbo.Doors");
            DropForeignKey("dbo.ControllerFirmwares", "MediaId", "dbo.Media");
            // Users references Blacklists here and Media through PortraitId further down; both
            // constraints must be removed before Users, Media and Blacklists are dropped.
            DropForeignKey("dbo.Users", "Blacklist_BlacklistId", "dbo.Blacklists");
            DropForeignKey("dbo.AccessProfileDoorGroupPrivileges", "TimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.AccessProfileDoorGroupPrivileges", "DoorGroupId", "dbo.DoorGroups");
            DropForeignKey("dbo.AccessProfileDoorPrivileges", "TimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.AccessProfileDoorPrivileges", "DoorId", "dbo.Doors");
            DropForeignKey("dbo.AccessProfileDoorPrivileges", "AccessProfileId", "dbo.AccessProfiles");
            DropForeignKey("dbo.AccessProfileDoorGroupPrivileges", "AccessProfileId", "dbo.AccessProfiles");
            DropForeignKey("dbo.Users", "PortraitId", "dbo.Media");
            DropForeignKey("dbo.Credentials", "UserId", "dbo.Users");
            DropForeignKey("dbo.CredentialDoorGroupPrivileges", "TimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.Doors", "UnlockTimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.Doors", "ToggleEnableTimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.Doors", "LocationId", "dbo.Locations");
            DropForeignKey("dbo.DoorKeys", "DoorId", "dbo.Doors");
            DropForeignKey("dbo.DoorExtendedProperties", "DoorId", "dbo.Doors");
            DropForeignKey("dbo.Doors", "ControllerId", "dbo.Controllers");
            DropForeignKey("dbo.Doors", "CardOnlyTimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.Doors", "CalendarId", "dbo.Calendars");
            DropForeignKey("dbo.CalendarEvents", "CalendarId", "dbo.Calendars");
            // DoorDoorGroups and CredentialAccessProfiles are link tables whose two foreign-key
            // columns each point at one side of the pair, so both keys of each are dropped
            // together.
            DropForeignKey("dbo.DoorDoorGroups", "DoorGroup_DoorGroupId", "dbo.DoorGroups");
            DropForeignKey("dbo.DoorDoorGroups", "Door_DoorId", "dbo.Doors");
            DropForeignKey("dbo.CredentialDoorPrivileges", "TimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.TimeIntervals", "TimeScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.CredentialDoorPrivileges", "DoorId", "dbo.Doors");
            DropForeignKey("dbo.CredentialDoorPrivileges", "CredentialId", "dbo.Credentials");
            DropForeignKey("dbo.CredentialDoorGroupPrivileges", "DoorGroupId", "dbo.DoorGroups");
            DropForeignKey("dbo.CredentialDoorGroupPrivileges", "CredentialId", "dbo.Credentials");
            DropForeignKey("dbo.CredentialAccessProfiles", "AccessProfile_AccessProfileId", "dbo.AccessProfiles");
            DropForeignKey("dbo.CredentialAccessProfiles", "Credential_CredentialId", "dbo.Credentials");
            // Indexes are removed only after every foreign key above, since most of them back the
            // foreign-key columns just released.
            DropIndex("dbo.DoorDoorGroups", new[] { "DoorGroup_DoorGroupId" });
            DropIndex("dbo.DoorDoorGroups", new[] { "Door_DoorId" });
            DropIndex("dbo.CredentialAccessProfiles", new[] { "AccessProfile_AccessProfileId" });
            DropIndex("dbo.CredentialAccessProfiles", new[] { "Credential_CredentialId" });
            // ComCode on OperatorMPDs and Controllers, and RawVersion on ControllerFirmwares, are
            // indexed columns with no foreign key dropped in this method.
            DropIndex("dbo.OperatorMPDs", new[] { "ComCode" });
            DropIndex("dbo.DoorUpdateInfoCaches", new[] { "DoorUpdateInfoCacheId" });
            DropIndex("dbo.ControllerFirmwares", new[] { "MediaId" });
            DropIndex("dbo.ControllerFirmwares", new[] { "RawVersion" });
            DropIndex("dbo.AccessProfileDoorPrivileges", new[] { "TimeScheduleId" });
            DropIndex("dbo.AccessProfileDoorPrivileges", new[] { "DoorId" });
            DropIndex("dbo.AccessProfileDoorPrivileges", new[] { "AccessProfileId" });
            DropIndex("dbo.Users", new[] { "Blacklist_BlacklistId" });
            DropIndex("dbo.Users", new[] { "PortraitId" });
            DropIndex("dbo.DoorKeys", new[] { "DoorId" });
            DropIndex("dbo.DoorExtendedProperties", new[] { "DoorId" });
            DropIndex("dbo.Controllers", new[] { "ComCode" });
            DropIndex("dbo.CalendarEvents", new[] { "CalendarId" });
            DropIndex("dbo.TimeIntervals", new[] { "TimeScheduleId" });
            DropIndex("dbo.CredentialDoorPrivileges", new[] { "TimeScheduleId" });
            DropIndex("dbo.CredentialDoorPrivileges", new[] { "CredentialId" });
            DropIndex("dbo.CredentialDoorPrivileges", new[] { "DoorId" });
            DropIndex("dbo.Doors", new[] { "ControllerId" });
            DropIndex("dbo.Doors", new[] { "CardOnlyTimeScheduleId" });
            DropIndex("dbo.Doors", new[] { "ToggleEnableTimeScheduleId" });
            DropIndex("dbo.Doors", new[] { "UnlockTimeScheduleId" });
            DropIndex("dbo.Doors", new[] { "CalendarId" });
            DropIndex("dbo.Doors", new[] { "LocationId" });
            DropIndex("dbo.CredentialDoorGroupPrivileges", new[] { "TimeScheduleId" });
            DropIndex("dbo.CredentialDoorGroupPrivileges", new[] { "CredentialId" });
            DropIndex("dbo.CredentialDoorGroupPrivileges", new[] { "DoorGroupId" });
            DropIndex("dbo.Credentials", new[] { "UserId" });
            DropIndex("dbo.AccessProfileDoorGroupPrivileges", new[] { "TimeScheduleId" });
            DropIndex("dbo.AccessProfileDoorGroupPrivileges", new[] { "DoorGroupId" });
            DropIndex("dbo.AccessProfileDoorGroupPrivileges", new[] { "AccessProfileId" });
            // Tables are dropped last; by this point the listed constraints are gone, so the link
            // tables go first and the tables they joined follow.
            DropTable("dbo.DoorDoorGroups");
            DropTable("dbo.CredentialAccessProfiles");
            // WrittenPrivileges, OperatorMPDs, HotSpotReaders and AuditLogs have no foreign key
            // dropped above, so no constraint step precedes their removal.
            DropTable("dbo.WrittenPrivileges");
            DropTable("dbo.OperatorMPDs");
            DropTable("dbo.HotSpotReaders");
            DropTable("dbo.DoorUpdateInfoCaches");
            DropTable("dbo.ControllerFirmwares");
            DropTable("dbo.Blacklists");
            DropTable("dbo.AuditLogs");
            DropTable("dbo.AccessProfileDoorPrivileges");
            DropTable("dbo.Media");
            DropTable("dbo.Users");
            DropTable("dbo.Locations");
            DropTable("dbo.DoorKeys");
            DropTable("dbo.DoorExtendedProperties");
            DropTable("dbo.Controllers");
            DropTable("dbo.CalendarEvents");
            DropTable("dbo.Calendars");
            DropTable("dbo.TimeIntervals");
            DropTable("dbo.TimeSchedules");
            DropTable("dbo.CredentialDoorPrivileges");
            DropTable("dbo.Doors");
            DropTable("dbo.DoorGroups");
            DropTable("dbo.CredentialDoorGroupPrivileges");
            DropTable("dbo.Credentials");
            DropTable("dbo.AccessProfiles");
            // AccessProfileDoorGroupPrivileges is the final drop; its three foreign keys and
            // indexes were already removed earlier in this method.
            DropTable("dbo.AccessProfileDoorGroupPrivileges");
        }
    }
}
