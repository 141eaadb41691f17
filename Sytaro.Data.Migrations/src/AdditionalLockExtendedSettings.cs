/*
 * Extends the Doors table with lockdown, LED notification and egress relock settings, adds an
 * indexed hash column to AuditLogs, and makes three existing Doors columns nullable. Up links the
 * new schedule column to TimeSchedules. Down undoes each step, removing constraints before the
 * columns they cover.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AdditionalLockExtendedSettings : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Doors", "ButtonCancelsLockdownEnabled", c => c.Boolean());
            // LockCancelWarningLEDDelayMS takes the place of the seconds column dropped at the end
            // of Up; nothing converts the old values, so each stored delay is lost.
            AddColumn("dbo.Doors", "LockCancelWarningLEDDelayMS", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "EnableInteriorLockdownLEDNotification", c => c.Boolean());
            AddColumn("dbo.Doors", "EnableExteriorLockdownLEDNotification", c => c.Boolean());
            AddColumn("dbo.Doors", "LockdownNotificationColorMask", c => c.Int());
            AddColumn("dbo.Doors", "EgressRelockDelay", c => c.Int());
            AddColumn("dbo.Doors", "EnableRelockAfterEgress", c => c.Boolean());
            AddColumn("dbo.Doors", "LedNotificationScheduleId", c => c.Int());
            // Only this column, not LedNotificationScheduleId, gets the index and foreign key
            // below.
            AddColumn("dbo.Doors", "LedNotificationSchedule_TimeScheduleId", c => c.Int());
            // The 64-character limit keeps the column indexable; an unbounded string column could
            // not be indexed.
            AddColumn("dbo.AuditLogs", "EventHashString", c => c.String(maxLength: 64));
            AlterColumn("dbo.Doors", "LockAudioTheme", c => c.Int());
            AlterColumn("dbo.Doors", "BleAdvertisementIntervalOverride", c => c.Int());
            AlterColumn("dbo.Doors", "CardDetectIntervalOverride", c => c.Int());
            CreateIndex("dbo.Doors", "LedNotificationSchedule_TimeScheduleId");
            CreateIndex("dbo.AuditLogs", "EventHashString");
            AddForeignKey("dbo.Doors", "LedNotificationSchedule_TimeScheduleId", "dbo.TimeSchedules", "TimeScheduleId");
            DropColumn("dbo.Doors", "LockCancelWarningLEDDelaySeconds");
        }
        
        public override void Down()
        {
            // The re-added column comes back without the values it held before Up ran.
            AddColumn("dbo.Doors", "LockCancelWarningLEDDelaySeconds", c => c.Int(nullable: false));
            // The foreign key must be dropped before its index and column can be removed.
            DropForeignKey("dbo.Doors", "LedNotificationSchedule_TimeScheduleId", "dbo.TimeSchedules");
            DropIndex("dbo.AuditLogs", new[] { "EventHashString" });
            DropIndex("dbo.Doors", new[] { "LedNotificationSchedule_TimeScheduleId" });
            // Restoring NOT NULL fails if any row holds NULL in these columns, which Up allowed.
            AlterColumn("dbo.Doors", "CardDetectIntervalOverride", c => c.Int(nullable: false));
            AlterColumn("dbo.Doors", "BleAdvertisementIntervalOverride", c => c.Int(nullable: false));
            AlterColumn("dbo.Doors", "LockAudioTheme", c => c.Int(nullable: false));
            DropColumn("dbo.AuditLogs", "EventHashString");
            DropColumn("dbo.Doors", "LedNotificationSchedule_TimeScheduleId");
            DropColumn("dbo.Doors", "LedNotificationScheduleId");
            DropColumn("dbo.Doors", "EnableRelockAfterEgress");
            DropColumn("dbo.Doors", "EgressRelockDelay");
            DropColumn("dbo.Doors", "LockdownNotificationColorMask");
            DropColumn("dbo.Doors", "EnableExteriorLockdownLEDNotification");
            DropColumn("dbo.Doors", "EnableInteriorLockdownLEDNotification");
            DropColumn("dbo.Doors", "LockCancelWarningLEDDelayMS");
            DropColumn("dbo.Doors", "ButtonCancelsLockdownEnabled");
        }
    }
}
