/*
 * Adds a nullable integer MotorRuntimeOverride column to the Doors table and drops it on rollback.
 */
namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddMotorRuntimeOverride : DbMigration
    {
        public override void Up()
        {
            // Existing door rows get NULL, so no default value is needed.
            AddColumn("dbo.Doors", "MotorRuntimeOverride", c => c.Int());
        }
        
        public override void Down()
        {
            // Rollback discards any stored override values.
            DropColumn("dbo.Doors", "MotorRuntimeOverride");
        }
    }
}
