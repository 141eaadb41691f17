namespace Sytaro.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class NotificationIntegration : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(NotificationIntegration));
        
        string IMigrationMetadata.Id
        {
            get { return "202009091534082_NotificationIntegration"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.DeliverySchedules",
                c => new
                    {
                        DeliveryScheduleId = c.Int(nullable: false, identity: true),
                        Enabled = c.Boolean(nullable: false),
                        FromHours = c.Int(nullable: false),
                        ToHours = c.Int(nullable: false),
                        Time = c.Time(nullable: false, precision: 7),
                        CreateDate = c.DateTime(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DeliveryScheduleId);
            
            CreateTable(
                "dbo.NotificationEvents",
                c => new
                    {
                        NotificationEventId = c.Int(nullable: false, identity: true),
                        Enable = c.Boolean(nullable: false),
                        Description = c.String(),
                        Category = c.Int(nullable: false),
                        ActionType = c.Int(nullable: false),
                        Identifier = c.String(),
                        CreateDate = c.DateTime(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                        EditMode = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NotificationEventId);
            
            CreateTable(
                "dbo.NotificationTriggers",
                c => new
                    {
                        NotificationId = c.Int(nullable: false, identity: true),
                        Enabled = c.Boolean(nullable: false),
                        CreateDate = c.DateTime(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                        Identifier = c.String(),
                        SendAlways = c.Int(nullable: false),
                        Created = c.Int(nullable: false),
                        Subject = c.String(),
                        Status = c.Int(nullable: false),
                        DeliveryScheduleId = c.Int(nullable: false),
                        TriggerScheduleId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NotificationId)
                .ForeignKey("dbo.DeliverySchedules", t => t.DeliveryScheduleId)
                .ForeignKey("dbo.TimeSchedules", t => t.TriggerScheduleId)
                .Index(t => t.TriggerScheduleId)
                .Index(t => t.DeliveryScheduleId);
            
            CreateTable(
                "dbo.Recipients",
                c => new
                    {
                        RecipientId = c.Int(nullable: false, identity: true),
                        RecipientType = c.Int(nullable: false),
                        NotificationId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        DeliveryScheduleId = c.Int(nullable: false),
                        Enabled = c.Boolean(nullable: false),
                        CreateDate = c.DateTime(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.RecipientId)
                .ForeignKey("dbo.DeliverySchedules", t => t.DeliveryScheduleId)
                .ForeignKey("dbo.NotificationTriggers", t => t.NotificationId)
                .ForeignKey("dbo.Users", t => t.UserId)
                .Index(t => t.NotificationId)
                .Index(t => t.UserId)
                .Index(t => t.DeliveryScheduleId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Recipients", "UserId", "dbo.Users");
            DropForeignKey("dbo.Recipients", "NotificationId", "dbo.NotificationTriggers");
            DropForeignKey("dbo.Recipients", "DeliveryScheduleId", "dbo.DeliverySchedules");
            DropForeignKey("dbo.NotificationTriggers", "TriggerScheduleId", "dbo.TimeSchedules");
            DropForeignKey("dbo.NotificationTriggers", "DeliveryScheduleId", "dbo.DeliverySchedules");
            DropIndex("dbo.Recipients", new[] { "DeliveryScheduleId" });
            DropIndex("dbo.Recipients", new[] { "UserId" });
            DropIndex("dbo.Recipients", new[] { "NotificationId" });
            DropIndex("dbo.NotificationTriggers", new[] { "DeliveryScheduleId" });
            DropIndex("dbo.NotificationTriggers", new[] { "TriggerScheduleId" });
            DropTable("dbo.Recipients");
            DropTable("dbo.NotificationTriggers");
            DropTable("dbo.NotificationEvents");
            DropTable("dbo.DeliverySchedules");
        }
    }
}
