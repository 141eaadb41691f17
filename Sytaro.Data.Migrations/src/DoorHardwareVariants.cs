/*
 * Adds integer HardwareVariant and boolean EnableDPS columns to dbo.Doors, and Down removes them
 * to undo Up.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DoorHardwareVariants : DbMigration
    {
        public override void Up()
        {
            // Both columns are non-nullable, so rows already in dbo.Doors must receive a value
            // when the columns are added.
            AddColumn("dbo.Doors", "HardwareVariant", c => c.Int(nullable: false));
            AddColumn("dbo.Doors", "EnableDPS", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Doors", "EnableDPS");
            DropColumn("dbo.Doors", "HardwareVariant");
        }
    }
}
