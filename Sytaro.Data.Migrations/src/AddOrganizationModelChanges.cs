namespace Sytaro.Data.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddOrganizationModelChanges : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddOrganizationModelChanges));
        
        string IMigrationMetadata.Id {
            get { return "202010012208508_AddOrganizationModelChanges"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            CreateTable(
                "dbo.OrganizationCredentialUsers",
                c => new {
                    OrganizationCredentialUserId = c.Int(nullable: false, identity: true),
                    OrganizationId = c.Int(nullable: false),
                    CredentialUserGuid = c.Guid(nullable: false),
                    UserId = c.Int(nullable: false),
                    ChangeReference = c.Boolean(nullable: false),
                })
                .PrimaryKey(t => t.OrganizationCredentialUserId)
                .ForeignKey("dbo.Organizations", t => t.OrganizationId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.OrganizationId)
                .Index(t => t.UserId);
            
            CreateTable(
                "dbo.Organizations",
                c => new {
                    OrganizationId = c.Int(nullable: false, identity: true),
                    OrganizationGuid = c.Guid(nullable: false),
                    Name = c.String(),
                    ValidPhoneNumber = c.Boolean(nullable: false),
                    PhoneNumber = c.Int(nullable: false),
                    ParentId = c.Int(),
                    RolesAndFeaturesModified = c.Boolean(nullable: false),
                    LocalizationModified = c.DateTime(nullable: false),
                    SettingsModified = c.DateTime(nullable: false),
                    LicenseChanged = c.DateTime(nullable: false),
                })
                .PrimaryKey(t => t.OrganizationId)
                .ForeignKey("dbo.Organizations", t => t.ParentId)
                .Index(t => t.OrganizationGuid, unique: true)
                .Index(t => t.ParentId);
            
            AddColumn("dbo.AccessProfiles", "OrganizationId", c => c.Int());
            AddColumn("dbo.AccessProfiles", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Credentials", "OrganizationId", c => c.Int());
            AddColumn("dbo.Credentials", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Credentials", "OrganizationCredentialUserId", c => c.Int());
            AddColumn("dbo.DoorGroups", "OrganizationId", c => c.Int());
            AddColumn("dbo.DoorGroups", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Doors", "OrganizationId", c => c.Int());
            AddColumn("dbo.Doors", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.TimeSchedules", "OrganizationId", c => c.Int());
            AddColumn("dbo.TimeSchedules", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Calendars", "OrganizationId", c => c.Int());
            AddColumn("dbo.Calendars", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Controllers", "OrganizationId", c => c.Int());
            AddColumn("dbo.Controllers", "OrganizationGuid", c => c.Guid());
            AddColumn("dbo.Locations", "OrganizationId", c => c.Int());
            AddColumn("dbo.Locations", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.AuditLogs", "OrganizationId", c => c.Int());
            AddColumn("dbo.AuditLogs", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Blacklists", "OrganizationId", c => c.Int());
            AddColumn("dbo.Blacklists", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.OperatorMPDs", "OrganizationId", c => c.Int());
            AddColumn("dbo.OperatorMPDs", "OrganizationGuid", c => c.Guid(nullable: false));
            CreateIndex("dbo.AccessProfiles", "OrganizationId");
            CreateIndex("dbo.Credentials", "OrganizationId");
            CreateIndex("dbo.Credentials", "OrganizationCredentialUserId");
            CreateIndex("dbo.DoorGroups", "OrganizationId");
            CreateIndex("dbo.Doors", "OrganizationId");
            CreateIndex("dbo.TimeSchedules", "OrganizationId");
            CreateIndex("dbo.Calendars", "OrganizationId");
            CreateIndex("dbo.Controllers", "OrganizationId");
            CreateIndex("dbo.Locations", "OrganizationId");
            CreateIndex("dbo.AuditLogs", "OrganizationId");
            CreateIndex("dbo.Blacklists", "OrganizationId");
            CreateIndex("dbo.OperatorMPDs", "OrganizationId");
            AddForeignKey("dbo.Credentials", "OrganizationCredentialUserId", "dbo.OrganizationCredentialUsers", "OrganizationCredentialUserId");
            AddForeignKey("dbo.AccessProfiles", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.AuditLogs", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Blacklists", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Calendars", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Controllers", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Credentials", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.DoorGroups", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Doors", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Locations", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.OperatorMPDs", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.TimeSchedules", "OrganizationId", "dbo.Organizations", "OrganizationId");
        }
        
        public override void Down() {
            DropForeignKey("dbo.OrganizationCredentialUsers", "UserId", "dbo.Users");
            DropForeignKey("dbo.OrganizationCredentialUsers", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.TimeSchedules", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.OperatorMPDs", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Locations", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Doors", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.DoorGroups", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Credentials", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Controllers", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Organizations", "ParentId", "dbo.Organizations");
            DropForeignKey("dbo.Calendars", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Blacklists", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.AuditLogs", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.AccessProfiles", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.Credentials", "OrganizationCredentialUserId", "dbo.OrganizationCredentialUsers");
            DropIndex("dbo.OperatorMPDs", new[] { "OrganizationId" });
            DropIndex("dbo.Blacklists", new[] { "OrganizationId" });
            DropIndex("dbo.AuditLogs", new[] { "OrganizationId" });
            DropIndex("dbo.Organizations", new[] { "ParentId" });
            DropIndex("dbo.Organizations", new[] { "OrganizationGuid" });
            DropIndex("dbo.OrganizationCredentialUsers", new[] { "UserId" });
            DropIndex("dbo.OrganizationCredentialUsers", new[] { "OrganizationId" });
            DropIndex("dbo.Locations", new[] { "OrganizationId" });
            DropIndex("dbo.Controllers", new[] { "OrganizationId" });
            DropIndex("dbo.Calendars", new[] { "OrganizationId" });
            DropIndex("dbo.TimeSchedules", new[] { "OrganizationId" });
            DropIndex("dbo.Doors", new[] { "OrganizationId" });
            DropIndex("dbo.DoorGroups", new[] { "OrganizationId" });
            DropIndex("dbo.Credentials", new[] { "OrganizationCredentialUserId" });
            DropIndex("dbo.Credentials", new[] { "OrganizationId" });
            DropIndex("dbo.AccessProfiles", new[] { "OrganizationId" });
            DropColumn("dbo.OperatorMPDs", "OrganizationGuid");
            DropColumn("dbo.OperatorMPDs", "OrganizationId");
            DropColumn("dbo.Blacklists", "OrganizationGuid");
            DropColumn("dbo.Blacklists", "OrganizationId");
            DropColumn("dbo.AuditLogs", "OrganizationGuid");
            DropColumn("dbo.AuditLogs", "OrganizationId");
            DropColumn("dbo.Locations", "OrganizationGuid");
            DropColumn("dbo.Locations", "OrganizationId");
            DropColumn("dbo.Controllers", "OrganizationGuid");
            DropColumn("dbo.Controllers", "OrganizationId");
            DropColumn("dbo.Calendars", "OrganizationGuid");
            DropColumn("dbo.Calendars", "OrganizationId");
            DropColumn("dbo.TimeSchedules", "OrganizationGuid");
            DropColumn("dbo.TimeSchedules", "OrganizationId");
            DropColumn("dbo.Doors", "OrganizationGuid");
            DropColumn("dbo.Doors", "OrganizationId");
            DropColumn("dbo.DoorGroups", "OrganizationGuid");
            DropColumn("dbo.DoorGroups", "OrganizationId");
            DropColumn("dbo.Credentials", "OrganizationCredentialUserId");
            DropColumn("dbo.Credentials", "OrganizationGuid");
            DropColumn("dbo.Credentials", "OrganizationId");
            DropColumn("dbo.AccessProfiles", "OrganizationGuid");
            DropColumn("dbo.AccessProfiles", "OrganizationId");
            DropTable("dbo.Organizations");
            DropTable("dbo.OrganizationCredentialUsers");
        }
    }
}
