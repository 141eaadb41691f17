namespace Sytaro.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class AddMissingExtendedIDs : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddMissingExtendedIDs));
        
        string IMigrationMetadata.Id
        {
            get { return "202212211436134_AddMissingExtendedIDs"; }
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
            DropForeignKey("dbo.Users", "Blacklist_BlacklistId", "dbo.Blacklists");
            DropForeignKey("dbo.Blacklists", "OrganizationId", "dbo.Organizations");
            DropIndex("dbo.Users", new[] { "Blacklist_BlacklistId" });
            DropIndex("dbo.Blacklists", new[] { "OrganizationId" });
            AddColumn("dbo.AccessProfileDoorGroupPrivileges", "ExternalId", c => c.String());
            AddColumn("dbo.CredentialDoorGroupPrivileges", "ExternalId", c => c.String());
            AddColumn("dbo.CredentialDoorPrivileges", "ExternalId", c => c.String());
            AddColumn("dbo.TimeIntervals", "ExternalId", c => c.String());
            AddColumn("dbo.Controllers", "ExternalId", c => c.String());
            AddColumn("dbo.Locations", "ExternalId", c => c.String());
            AddColumn("dbo.DeliverySchedules", "ExternalId", c => c.String());
            AddColumn("dbo.OperatorMPDs", "ExternalId", c => c.String());
            AddColumn("dbo.AccessProfileDoorPrivileges", "ExternalId", c => c.String());
            DropColumn("dbo.Users", "Blacklist_BlacklistId");
            DropTable("dbo.Blacklists");
            DropTable("dbo.HotSpotReaders");
        }
        
        public override void Down()
        {
            CreateTable(
                "dbo.HotSpotReaders",
                c => new
                    {
                        HotSpotReaderId = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        HotSpot_HotSpotId = c.Int(nullable: false),
                        HotSpot_OrganizationId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.HotSpotReaderId);
            
            CreateTable(
                "dbo.Blacklists",
                c => new
                    {
                        BlacklistId = c.Int(nullable: false, identity: true),
                        OrganizationId = c.Int(),
                        Orid = c.Guid(nullable: false),
                        ValidFrom = c.DateTime(nullable: false),
                        ValidTo = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.BlacklistId);
            
            AddColumn("dbo.Users", "Blacklist_BlacklistId", c => c.Int());
            DropColumn("dbo.AccessProfileDoorPrivileges", "ExternalId");
            DropColumn("dbo.OperatorMPDs", "ExternalId");
            DropColumn("dbo.DeliverySchedules", "ExternalId");
            DropColumn("dbo.Locations", "ExternalId");
            DropColumn("dbo.Controllers", "ExternalId");
            DropColumn("dbo.TimeIntervals", "ExternalId");
            DropColumn("dbo.CredentialDoorPrivileges", "ExternalId");
            DropColumn("dbo.CredentialDoorGroupPrivileges", "ExternalId");
            DropColumn("dbo.AccessProfileDoorGroupPrivileges", "ExternalId");
            CreateIndex("dbo.Blacklists", "OrganizationId");
            CreateIndex("dbo.Users", "Blacklist_BlacklistId");
            AddForeignKey("dbo.Blacklists", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Users", "Blacklist_BlacklistId", "dbo.Blacklists", "BlacklistId");
        }
    }
}
