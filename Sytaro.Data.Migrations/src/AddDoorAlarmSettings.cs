/*
 * Adds two nullable integer alarm-setting columns to the Doors table on upgrade and drops them on
 * downgrade, so existing door rows start with null in both.
 */
namespace Sytaro.Data.Migrations {
    using System.Data.Entity.Migrations;
    
    public partial class AddDoorAlarmSettings : DbMigration {
        public override void Up() {
            AddColumn("dbo.Doors", "DoorHeldOpenAlarmSetting", c => c.Int());
            AddColumn("dbo.Doors", "DoorForcedOpenAlarmSetting", c => c.Int());
        }
        
        public override void Down() {
            DropColumn("dbo.Doors", "DoorForcedOpenAlarmSetting");
            DropColumn("dbo.Doors", "DoorHeldOpenAlarmSetting");
        }
    }
}
