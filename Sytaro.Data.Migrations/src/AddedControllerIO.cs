/*
 * Adds two nullable string columns to Controllers for serialized inputs and outputs, and Down
 * drops them in reverse order.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedControllerIO : DbMigration
    {
        public override void Up()
        {
            // Existing controller rows get null in both new columns.
            AddColumn("dbo.Controllers", "ControllerIO_SerializedInputs", c => c.String());
            AddColumn("dbo.Controllers", "ControllerIO_SerializedOutputs", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Controllers", "ControllerIO_SerializedOutputs");
            DropColumn("dbo.Controllers", "ControllerIO_SerializedInputs");
        }
    }
}
