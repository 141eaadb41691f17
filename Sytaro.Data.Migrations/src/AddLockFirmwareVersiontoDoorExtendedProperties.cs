/*
 * Adds a nullable string LockFirmwareVersion column to DoorExtendedProperties; Down drops it and
 * discards any stored values.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLockFirmwareVersiontoDoorExtendedProperties : DbMigration
    {
        public override void Up()
        {
            // No nullability is given, so existing rows get NULL.
            AddColumn("dbo.DoorExtendedProperties", "LockFirmwareVersion", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DoorExtendedProperties", "LockFirmwareVersion");
        }
    }
}
