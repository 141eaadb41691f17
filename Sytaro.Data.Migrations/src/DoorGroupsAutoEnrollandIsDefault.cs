/*
 * Adds two required boolean columns, AutoEnroll and IsDefault, to DoorGroups; Down drops both.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DoorGroupsAutoEnrollandIsDefault : DbMigration
    {
        public override void Up()
        {
            // The false default fills existing rows, which a non-nullable column needs when the
            // table already has data.
            AddColumn("dbo.DoorGroups", "AutoEnroll", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.DoorGroups", "IsDefault", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.DoorGroups", "IsDefault");
            DropColumn("dbo.DoorGroups", "AutoEnroll");
        }
    }
}
