/*
 * Adds ten lock-configuration columns to the Doors table on upgrade and drops the same ten on
 * downgrade. Only LockType is required; the other nine are nullable, so existing door rows hold
 * null in them.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLockTypes : DbMigration
    {
        /// <summary>
        /// Columns are added in a fixed order, and Down removes them in exactly the reverse order,
        /// so any column added here needs a matching DropColumn there.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.Doors", "LockType", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "ButtonToggleEnabled", c => c.Boolean());
            AddColumn("dbo.Doors", "ButtonLockdownEnabled", c => c.Boolean());
            AddColumn("dbo.Doors", "LockdownRequiresHandle", c => c.Boolean());
            AddColumn("dbo.Doors", "LockdownGestureTimer", c => c.Int());
            AddColumn("dbo.Doors", "DeadboltEnablesLockdown", c => c.Boolean());
            AddColumn("dbo.Doors", "RelayOption", c => c.Int());
            AddColumn("dbo.Doors", "DoorPositionSwitchOption", c => c.Int());
            AddColumn("dbo.Doors", "RequestToExitOption", c => c.Int());
            AddColumn("dbo.Doors", "MotorEnabled", c => c.Boolean());
        }
        
        /// <summary>
        /// Drops the columns last-added first, mirroring Up, which returns Doors to its shape
        /// before this migration.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.Doors", "MotorEnabled");
            DropColumn("dbo.Doors", "RequestToExitOption");
            DropColumn("dbo.Doors", "DoorPositionSwitchOption");
            DropColumn("dbo.Doors", "RelayOption");
            DropColumn("dbo.Doors", "DeadboltEnablesLockdown");
            DropColumn("dbo.Doors", "LockdownGestureTimer");
            DropColumn("dbo.Doors", "LockdownRequiresHandle");
            DropColumn("dbo.Doors", "ButtonLockdownEnabled");
            DropColumn("dbo.Doors", "ButtonToggleEnabled");
            DropColumn("dbo.Doors", "LockType");
        }
    }
}
