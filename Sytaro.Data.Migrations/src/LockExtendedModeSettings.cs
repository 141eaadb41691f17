/*
 * Extends the dbo.Doors table with twenty-four non-nullable columns, ten boolean and fourteen
 * integer, as one Entity Framework migration. Up adds them and Down drops the same set, so
 * applying then reverting leaves the table as it was. This partial class pairs with the metadata
 * half, which supplies the migration id and the stored target model that Entity Framework compares
 * against when it decides what is pending.
 */
namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class LockExtendedModeSettings : DbMigration
    {
        /// <summary>
        /// Entity Framework calls Up when migrating forward past this migration's id; each
        /// AddColumn queues one operation, and the operations run in the order listed.
        /// </summary>
        public override void Up()
        {
            // The first ten columns, through the exterior unlocked notification flag, are booleans
            // declared with nullable false, so every Doors row must hold a value for each.
            AddColumn("dbo.Doors", "EgressCancelsLockedState", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "RequireDoorPositionForEgress", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableSinglePresentationToggle", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableLockedStateCancelTimer", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "ButtonResetsUnlockTimer", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableUnlockTimerExpirationWarning", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableInteriorLockedLEDNotification", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableExteriorLockedLEDNotification", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableInteriorUnlockedLEDNotification", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "EnableExteriorUnlockedLEDNotification", c => c.Boolean(nullable: false));
            // From here to the end, all fourteen columns are non-nullable ints; the Seconds and MS
            // suffixes in their names are the only hint of units.
            AddColumn("dbo.Doors", "LockCancelTimerSeconds", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockCancelWarningTimerSeconds", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockCancelWarningColorMask", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockCancelWarningLEDOnTimeMS", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockCancelWarningLEDDelaySeconds", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "UnlockedNotificationColorMask", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "UnlockedNotificationDelaySeconds", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "UnlockedNotificationOnTimeMS", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockedNotificationColorMask", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockedNotificationDelaySeconds", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockedNotificationOnTimeMS", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "LockAudioTheme", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "BleAdvertisementIntervalOverride", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "CardDetectIntervalOverride", c => c.Int(nullable: false));
        }
        
        /// <summary>
        /// Down runs on rollback and must drop exactly the columns Up added; a column added to Up
        /// without a matching DropColumn here would survive a revert.
        /// </summary>
        public override void Down()
        {
            // Drops run in the reverse of Up's order; none of these columns is referenced by
            // another operation in this migration.
            DropColumn("dbo.Doors", "CardDetectIntervalOverride");
            DropColumn("dbo.Doors", "BleAdvertisementIntervalOverride");
            DropColumn("dbo.Doors", "LockAudioTheme");
            DropColumn("dbo.Doors", "LockedNotificationOnTimeMS");
            DropColumn("dbo.Doors", "LockedNotificationDelaySeconds");
            DropColumn("dbo.Doors", "LockedNotificationColorMask");
            DropColumn("dbo.Doors", "UnlockedNotificationOnTimeMS");
            DropColumn("dbo.Doors", "UnlockedNotificationDelaySeconds");
            DropColumn("dbo.Doors", "UnlockedNotificationColorMask");
            DropColumn("dbo.Doors", "LockCancelWarningLEDDelaySeconds");
            DropColumn("dbo.Doors", "LockCancelWarningLEDOnTimeMS");
            DropColumn("dbo.Doors", "LockCancelWarningColorMask");
            DropColumn("dbo.Doors", "LockCancelWarningTimerSeconds");
            DropColumn("dbo.Doors", "LockCancelTimerSeconds");
            DropColumn("dbo.Doors", "EnableExteriorUnlockedLEDNotification");
            DropColumn("dbo.Doors", "EnableInteriorUnlockedLEDNotification");
            DropColumn("dbo.Doors", "EnableExteriorLockedLEDNotification");
            DropColumn("dbo.Doors", "EnableInteriorLockedLEDNotification");
            DropColumn("dbo.Doors", "EnableUnlockTimerExpirationWarning");
            DropColumn("dbo.Doors", "ButtonResetsUnlockTimer");
            DropColumn("dbo.Doors", "EnableLockedStateCancelTimer");
            DropColumn("dbo.Doors", "EnableSinglePresentationToggle");
            DropColumn("dbo.Doors", "RequireDoorPositionForEgress");
            DropColumn("dbo.Doors", "EgressCancelsLockedState");
        }
    }
}
