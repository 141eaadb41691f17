/*
 * Creates the ControllerAuxInputTriggers table, with each row linked to a NotificationTriggers row
 * through NotificationId, and Down removes it again. The companion partial supplies the migration
 * Id and a Target model read from resources, with a null Source.
 */
namespace Sytaro.Data.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddControllerAuxInputTriggers : DbMigration
    {
        public override void Up()
        {
            // The database generates the identity key. Because of cascadeDelete, deleting a
            // NotificationTriggers row also deletes its rows here.
            CreateTable(
                "dbo.ControllerAuxInputTriggers",
                c => new
                    {
                        ControllerAuxInputTriggerId = c.Int(nullable: false, identity: true),
                        NotificationId = c.Int(nullable: false),
                        EmailGroupId = c.Guid(nullable: false),
                        EmailSubject = c.String(),
                        ExpiryTime = c.Int(nullable: false),
                        OutputTiming = c.Int(nullable: false),
                        CreatedDate = c.DateTime(nullable: false),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ControllerAuxInputTriggerId)
                .ForeignKey("dbo.NotificationTriggers", t => t.NotificationId, cascadeDelete: true)
                .Index(t => t.NotificationId);
        }
        
        public override void Down()
        {
            // Undoes Up in reverse order: first the constraint, then the index, then the table.
            DropForeignKey("dbo.ControllerAuxInputTriggers", "NotificationId", "dbo.NotificationTriggers");
            DropIndex("dbo.ControllerAuxInputTriggers", new[] { "NotificationId" });
            DropTable("dbo.ControllerAuxInputTriggers");
        }
    }
}
