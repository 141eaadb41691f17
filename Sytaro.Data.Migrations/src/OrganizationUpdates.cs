/*
 * Moves organization membership from credentials to users and adds a sharing flag to several
 * entity tables. Up first removes the foreign keys and indexes that tie Credentials to
 * OrganizationCredentialUsers and Organizations. It then adds the new columns, links Users to
 * Organizations, and drops the old columns and the link table. Down reverses these steps in
 * mirrored order, recreating the link table before any key can point at it. Data removed with the
 * dropped table or columns is not restored by Down: the recreated structures come back empty.
 */
namespace Sytaro.Data.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OrganizationUpdates : DbMigration {
        public override void Up() {
            // Foreign keys are dropped first because SQL Server will not drop a column or table
            // that a constraint still references.
            DropForeignKey("dbo.Credentials", "OrganizationCredentialUserId", "dbo.OrganizationCredentialUsers");
            DropForeignKey("dbo.Credentials", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.OrganizationCredentialUsers", "OrganizationId", "dbo.Organizations");
            DropForeignKey("dbo.OrganizationCredentialUsers", "UserId", "dbo.Users");
            // Indexes on the columns dropped further down must also be removed before those
            // columns can go.
            DropIndex("dbo.Credentials", new[] {"OrganizationId"});
            DropIndex("dbo.Credentials", new[] {"OrganizationCredentialUserId"});
            DropIndex("dbo.OrganizationCredentialUsers", new[] {"OrganizationId"});
            DropIndex("dbo.OrganizationCredentialUsers", new[] {"UserId"});
            // The same non-nullable flag is added to five entity tables here and to Users below.
            AddColumn("dbo.AccessProfiles", "ShareWithChildrenOrgs", c => c.Boolean(nullable: false));
            AddColumn("dbo.DoorGroups", "ShareWithChildrenOrgs", c => c.Boolean(nullable: false));
            AddColumn("dbo.Doors", "ShareWithChildrenOrgs", c => c.Boolean(nullable: false));
            AddColumn("dbo.TimeSchedules", "ShareWithChildrenOrgs", c => c.Boolean(nullable: false));
            AddColumn("dbo.Calendars", "ShareWithChildrenOrgs", c => c.Boolean(nullable: false));
            AddColumn("dbo.Organizations", "Notes", c => c.String());
            AddColumn("dbo.Organizations", "ExternalId", c => c.String());
            AddColumn("dbo.AuditLogs", "EntityWasShared", c => c.Boolean(nullable: false));
            // This column is nullable, so a user row may have no organization, while
            // OrganizationGuid on the next line is not nullable.
            AddColumn("dbo.Users", "OrganizationId", c => c.Int());
            AddColumn("dbo.Users", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Users", "ShareWithChildrenOrgs", c => c.Boolean(nullable: false));
            // The index and then the foreign key are created only after the column they cover
            // exists.
            CreateIndex("dbo.Users", "OrganizationId");
            AddForeignKey("dbo.Users", "OrganizationId", "dbo.Organizations", "OrganizationId");
            DropColumn("dbo.Credentials", "OrganizationId");
            DropColumn("dbo.Credentials", "OrganizationGuid");
            DropColumn("dbo.Credentials", "OrganizationCredentialUserId");
            DropColumn("dbo.Organizations", "LastUpdateDateTime");
            // The link table is dropped last, once no constraint on Credentials refers to it any
            // more.
            DropTable("dbo.OrganizationCredentialUsers");
        }
        
        public override void Down() {
            // The table is recreated first so the foreign keys restored at the end of Down have a
            // table to reference, and it comes back with no rows.
            CreateTable(
                "dbo.OrganizationCredentialUsers",
                c => new
                    {
                        OrganizationCredentialUserId = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        UserGuid = c.Guid(nullable: false),
                        OrganizationId = c.Int(nullable: false),
                        IsHome = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.OrganizationCredentialUserId);
            
            AddColumn("dbo.Organizations", "LastUpdateDateTime", c => c.DateTime(nullable: false));
            AddColumn("dbo.Credentials", "OrganizationCredentialUserId", c => c.Int());
            AddColumn("dbo.Credentials", "OrganizationGuid", c => c.Guid(nullable: false));
            AddColumn("dbo.Credentials", "OrganizationId", c => c.Int());
            // The Users key and index are removed before its OrganizationId column, the reverse of
            // the order in Up.
            DropForeignKey("dbo.Users", "OrganizationId", "dbo.Organizations");
            DropIndex("dbo.Users", new[] {"OrganizationId"});
            DropColumn("dbo.Users", "ShareWithChildrenOrgs");
            DropColumn("dbo.Users", "OrganizationGuid");
            DropColumn("dbo.Users", "OrganizationId");
            DropColumn("dbo.AuditLogs", "EntityWasShared");
            DropColumn("dbo.Organizations", "ExternalId");
            DropColumn("dbo.Organizations", "Notes");
            DropColumn("dbo.Calendars", "ShareWithChildrenOrgs");
            DropColumn("dbo.TimeSchedules", "ShareWithChildrenOrgs");
            DropColumn("dbo.Doors", "ShareWithChildrenOrgs");
            DropColumn("dbo.DoorGroups", "ShareWithChildrenOrgs");
            DropColumn("dbo.AccessProfiles", "ShareWithChildrenOrgs");
            // Indexes are rebuilt before the foreign keys that use them, restoring the schema Up
            // started from.
            CreateIndex("dbo.OrganizationCredentialUsers", "UserId");
            CreateIndex("dbo.OrganizationCredentialUsers", "OrganizationId");
            CreateIndex("dbo.Credentials", "OrganizationCredentialUserId");
            CreateIndex("dbo.Credentials", "OrganizationId");
            // Both link-table keys cascade deletes from Users and Organizations, while the two
            // Credentials keys below do not.
            AddForeignKey("dbo.OrganizationCredentialUsers", "UserId", "dbo.Users", "UserId", cascadeDelete: true);
            AddForeignKey("dbo.OrganizationCredentialUsers", "OrganizationId", "dbo.Organizations", "OrganizationId", cascadeDelete: true);
            AddForeignKey("dbo.Credentials", "OrganizationId", "dbo.Organizations", "OrganizationId");
            AddForeignKey("dbo.Credentials", "OrganizationCredentialUserId", "dbo.OrganizationCredentialUsers", "OrganizationCredentialUserId");
        }
    }
}
