/*
 * Renames ControllerFirmwares to FirmwareFiles and adds a required integer FirmwareType column;
 * Down undoes both steps in reverse order.
 */
namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class OtherFirmwareTypesSupport : DbMigration
    {
        public override void Up()
        {
            RenameTable("dbo.ControllerFirmwares", "FirmwareFiles");
            // Runs after the rename, so it must use the new table name.
            AddColumn("dbo.FirmwareFiles", "FirmwareType", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.FirmwareFiles", "FirmwareType");
            RenameTable("dbo.FirmwareFiles", "ControllerFirmwares");
        }
    }
}
