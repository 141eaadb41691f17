namespace Sytaro.Security.Identity.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class Add_OpOrganizationModel : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Add_OpOrganizationModel));
        
        string IMigrationMetadata.Id
        {
            get { return "202009012136052_Add_OpOrganizationModel"; }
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
                "dbo.OperatorOrganizations",
                c => new
                    {
                        OperatorOrganizationId = c.Int(nullable: false, identity: true),
                        OperatorOrganizationGuid = c.Guid(nullable: false),
                        OrganizationName = c.String(),
                        IsActive = c.Boolean(nullable: false),
                        RootOrganizationId = c.Int(nullable: false),
                        Parent_OperatorOrganizationId = c.Int(),
                        IsDeleted = c.Boolean(nullable: false),
                        LastUpdatingDateTime = c.DateTime(nullable: false),
                        TreeCreatedDateTime = c.DateTime(nullable: false),
                        OrganizationCreationDateTime = c.DateTime(nullable: false),
                        ItemVersion = c.Int(),
                    })
                .PrimaryKey(t => t.OperatorOrganizationId)
                .ForeignKey("dbo.OperatorOrganizations", t => t.Parent_OperatorOrganizationId)
                .Index(t => t.OperatorOrganizationGuid, unique: true)
                .Index(t => t.Parent_OperatorOrganizationId);
            
            CreateTable(
                "dbo.OrganizationOperatorUsers",
                c => new
                    {
                        OrganizationOperatorUserId = c.Int(nullable: false, identity: true),
                        IsActive = c.Boolean(nullable: false),
                        OperatorUserId = c.Int(nullable: false),
                        OperatorOrganizationId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.OrganizationOperatorUserId)
                .ForeignKey("dbo.OperatorOrganizations", t => t.OperatorOrganizationId, cascadeDelete: true)
                .ForeignKey("dbo.OperatorUsers", t => t.OperatorUserId, cascadeDelete: true)
                .Index(t => t.OperatorUserId)
                .Index(t => t.OperatorOrganizationId);
            
            AddColumn("dbo.OperatorRoles", "DisplayName", c => c.String());
            AddColumn("dbo.OperatorRoles", "CodeName", c => c.String());
            AddColumn("dbo.OperatorRoles", "OperatorOrganizationId", c => c.Int());
            AddColumn("dbo.OperatorRoles", "OrganizationGuid", c => c.Guid(nullable: false));
            CreateIndex("dbo.OperatorRoles", "OperatorOrganizationId");
            AddForeignKey("dbo.OperatorRoles", "OperatorOrganizationId", "dbo.OperatorOrganizations", "OperatorOrganizationId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.OrganizationOperatorUsers", "OperatorUserId", "dbo.OperatorUsers");
            DropForeignKey("dbo.OrganizationOperatorUsers", "OperatorOrganizationId", "dbo.OperatorOrganizations");
            DropForeignKey("dbo.OperatorRoles", "OperatorOrganizationId", "dbo.OperatorOrganizations");
            DropForeignKey("dbo.OperatorOrganizations", "Parent_OperatorOrganizationId", "dbo.OperatorOrganizations");
            DropIndex("dbo.OrganizationOperatorUsers", new[] { "OperatorOrganizationId" });
            DropIndex("dbo.OrganizationOperatorUsers", new[] { "OperatorUserId" });
            DropIndex("dbo.OperatorRoles", new[] { "OperatorOrganizationId" });
            DropIndex("dbo.OperatorOrganizations", new[] { "Parent_OperatorOrganizationId" });
            DropIndex("dbo.OperatorOrganizations", new[] { "OperatorOrganizationGuid" });
            DropColumn("dbo.OperatorRoles", "OrganizationGuid");
            DropColumn("dbo.OperatorRoles", "OperatorOrganizationId");
            DropColumn("dbo.OperatorRoles", "CodeName");
            DropColumn("dbo.OperatorRoles", "DisplayName");
            DropTable("dbo.OrganizationOperatorUsers");
            DropTable("dbo.OperatorOrganizations");
        }
    }
}
