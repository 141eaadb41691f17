/*
 * Adds a required integer ControllerId to ControllerAuxInputTriggers and a required integer
 * ActionAuxOutputTiming to DeviceActions. Down drops both columns again, in reverse order.
 */
namespace Sytaro.Data.Migrations {
    using System.Data.Entity.Migrations;
    
    public partial class ControllerAuxTriggerModifications : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ControllerAuxInputTriggers", "ControllerId", c => c.Int(nullable: false));
            AddColumn("dbo.DeviceActions", "ActionAuxOutputTiming", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.DeviceActions", "ActionAuxOutputTiming");
            DropColumn("dbo.ControllerAuxInputTriggers", "ControllerId");
        }
    }
}
