/*
 * Creates the DeviceActions table, with each row attached to a NotificationTriggers row through
 * NotificationId, and Down drops it again. Every column is required except EventSource and
 * NotificationTargetTypeId, which accept null.
 */
namespace Sytaro.Data.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedDeviceActions : DbMigration
    {
        public override void Up()
        {
            // Deleting a NotificationTriggers row cascades to its DeviceActions rows, and the
            // index on NotificationId backs that foreign key.
            CreateTable(
                "dbo.DeviceActions",
                c => new
                    {
                        DeviceActionId = c.Int(nullable: false, identity: true),
                        NotificationId = c.Int(nullable: false),
                        EventTriggerId = c.Int(nullable: false),
                        EventSeverity = c.Int(nullable: false),
                        EventValue = c.Int(nullable: false),
                        EventSource = c.String(),
                        NotificationTargetTypeId = c.Int(),
                        NotificationDeviceActionType = c.Boolean(nullable: false),
                        CreatedDate = c.DateTime(nullable: false),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DeviceActionId)
                .ForeignKey("dbo.NotificationTriggers", t => t.NotificationId, cascadeDelete: true)
                .Index(t => t.NotificationId);
        }
        
        public override void Down()
        {
            // Runs in the reverse of Up's order: the foreign key first, then the index, then the
            // table.
            DropForeignKey("dbo.DeviceActions", "NotificationId", "dbo.NotificationTriggers");
            DropIndex("dbo.DeviceActions", new[] { "NotificationId" });
            DropTable("dbo.DeviceActions");
        }
    }
}
