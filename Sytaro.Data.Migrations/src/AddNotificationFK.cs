namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddNotificationFK : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddNotificationFK));
        
        string IMigrationMetadata.Id
        {
            get { return "202103020552251_AddNotificationFK"; }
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
            AddColumn("dbo.NotificationTriggers", "IsPaused", c => c.Boolean(nullable: false));
            AddColumn("dbo.NotificationEvents", "TriggerSourceData", c => c.String());
            AddColumn("dbo.NotificationEvents", "TriggerData", c => c.String());
            AddColumn("dbo.NotificationEvents", "LastModified", c => c.DateTime(nullable: false));
            AddColumn("dbo.NotificationEvents", "NotificationId", c => c.Int());
            CreateIndex("dbo.NotificationEvents", "NotificationId");
            AddForeignKey("dbo.NotificationEvents", "NotificationId", "dbo.NotificationTriggers", "NotificationId");
            DropColumn("dbo.NotificationEvents", "DoorGroups");
            DropColumn("dbo.NotificationEvents", "Doors");
        }
        
        public override void Down()
        {
            AddColumn("dbo.NotificationEvents", "Doors", c => c.String());
            AddColumn("dbo.NotificationEvents", "DoorGroups", c => c.String());
            DropForeignKey("dbo.NotificationEvents", "NotificationId", "dbo.NotificationTriggers");
            DropIndex("dbo.NotificationEvents", new[] {"NotificationId"});
            DropColumn("dbo.NotificationEvents", "NotificationId");
            DropColumn("dbo.NotificationEvents", "LastModified");
            DropColumn("dbo.NotificationEvents", "TriggerData");
            DropColumn("dbo.NotificationEvents", "TriggerSourceData");
            DropColumn("dbo.NotificationTriggers", "IsPaused");
        }
    }
}
