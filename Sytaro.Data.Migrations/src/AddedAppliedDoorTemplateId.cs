/*
 * Adds a nullable string AppliedDoorTemplateId column to the Doors table on upgrade, and drops it
 * with its values on downgrade.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedAppliedDoorTemplateId : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Doors", "AppliedDoorTemplateId", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Doors", "AppliedDoorTemplateId");
        }
    }
}
