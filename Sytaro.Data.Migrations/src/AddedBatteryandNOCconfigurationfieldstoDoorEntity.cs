/*
 * Adds one nullable flag and three nullable integer battery settings to Doors; Down drops the same
 * four columns.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedBatteryandNOCconfigurationfieldstoDoorEntity : DbMigration
    {
        public override void Up()
        {
            // All four columns are nullable, so existing doors hold NULL until a value is set.
            AddColumn("dbo.Doors", "EnableNocAudits", c => c.Boolean());
            AddColumn("dbo.Doors", "BatteryFailureThreshold", c => c.Int());
            AddColumn("dbo.Doors", "BatteryLowPercent", c => c.Int());
            AddColumn("dbo.Doors", "BatteryCriticalPercent", c => c.Int());
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up added them.
            DropColumn("dbo.Doors", "BatteryCriticalPercent");
            DropColumn("dbo.Doors", "BatteryLowPercent");
            DropColumn("dbo.Doors", "BatteryFailureThreshold");
            DropColumn("dbo.Doors", "EnableNocAudits");
        }
    }
}
