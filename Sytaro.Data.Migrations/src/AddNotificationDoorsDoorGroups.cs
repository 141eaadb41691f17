/*
 * Links notification triggers to single doors and to door groups through two join tables, and adds
 * two text columns to NotificationEvents; downgrade removes all of it. Each join table has its own
 * identity key plus two required foreign keys with cascade delete, so deleting a door, door group
 * or trigger also deletes its join rows. Because the key is the surrogate id, no uniqueness is
 * placed on a door-trigger or group-trigger pair.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddNotificationDoorsDoorGroups : DbMigration
    {
        public override void Up()
        {
            // NotificationId refers to NotificationTriggers; both foreign key columns are indexed
            // for lookups from either side.
            CreateTable(
                "dbo.NotificationDoorGroups",
                c => new
                    {
                        NotificationDoorGroupId = c.Int(nullable: false, identity: true),
                        DoorGroupId = c.Int(nullable: false),
                        NotificationId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NotificationDoorGroupId)
                .ForeignKey("dbo.DoorGroups", t => t.DoorGroupId, cascadeDelete: true)
                .ForeignKey("dbo.NotificationTriggers", t => t.NotificationId, cascadeDelete: true)
                .Index(t => t.DoorGroupId)
                .Index(t => t.NotificationId);
            
            CreateTable(
                "dbo.NotificationDoors",
                c => new
                    {
                        NotificationDoorId = c.Int(nullable: false, identity: true),
                        DoorId = c.Int(nullable: false),
                        NotificationId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NotificationDoorId)
                .ForeignKey("dbo.Doors", t => t.DoorId, cascadeDelete: true)
                .ForeignKey("dbo.NotificationTriggers", t => t.NotificationId, cascadeDelete: true)
                .Index(t => t.DoorId)
                .Index(t => t.NotificationId);
            
            // Both columns are nullable strings with no length given, so existing event rows get
            // null.
            AddColumn("dbo.NotificationEvents", "DoorGroups", c => c.String());
            AddColumn("dbo.NotificationEvents", "Doors", c => c.String());
        }
        
        /// <summary>
        /// Foreign keys go first, then the indexes on those columns, and the two join tables are
        /// dropped last.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.NotificationDoors", "NotificationId", "dbo.NotificationTriggers");
            DropForeignKey("dbo.NotificationDoors", "DoorId", "dbo.Doors");
            DropForeignKey("dbo.NotificationDoorGroups", "NotificationId", "dbo.NotificationTriggers");
            DropForeignKey("dbo.NotificationDoorGroups", "DoorGroupId", "dbo.DoorGroups");
            DropIndex("dbo.NotificationDoors", new[] { "NotificationId" });
            DropIndex("dbo.NotificationDoors", new[] { "DoorId" });
            DropIndex("dbo.NotificationDoorGroups", new[] { "NotificationId" });
            DropIndex("dbo.NotificationDoorGroups", new[] { "DoorGroupId" });
            DropColumn("dbo.NotificationEvents", "Doors");
            DropColumn("dbo.NotificationEvents", "DoorGroups");
            DropTable("dbo.NotificationDoors");
            DropTable("dbo.NotificationDoorGroups");
        }
    }
}
