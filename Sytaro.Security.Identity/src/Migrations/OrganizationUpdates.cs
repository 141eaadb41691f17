/*
 * Moves the organization parent reference in OperatorOrganizations to a column named ParentId and
 * adds the Notes and ExternalId nvarchar columns. Down undoes the same steps in reverse order.
 */
namespace Sytaro.Security.Identity.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OrganizationUpdates : DbMigration
    {
        public override void Up()
        {
            // The old ParentId column is dropped first so the existing
            // Parent_OperatorOrganizationId column can take over its name in the rename below.
            DropColumn("dbo.OperatorOrganizations", "ParentId");
            RenameColumn(table: "dbo.OperatorOrganizations", name: "Parent_OperatorOrganizationId", newName: "ParentId");
            RenameIndex(table: "dbo.OperatorOrganizations", name: "IX_Parent_OperatorOrganizationId", newName: "IX_ParentId");
            AddColumn("dbo.OperatorOrganizations", "Notes", c => c.String(maxLength: 4000, storeType: "nvarchar"));
            AddColumn("dbo.OperatorOrganizations", "ExternalId", c => c.String(maxLength: 128, storeType: "nvarchar"));
        }
        
        public override void Down()
        {
            DropColumn("dbo.OperatorOrganizations", "ExternalId");
            DropColumn("dbo.OperatorOrganizations", "Notes");
            RenameIndex(table: "dbo.OperatorOrganizations", name: "IX_ParentId", newName: "IX_Parent_OperatorOrganizationId");
            RenameColumn(table: "dbo.OperatorOrganizations", name: "ParentId", newName: "Parent_OperatorOrganizationId");
            // ParentId comes back as a non-nullable int only after the rename above has freed that
            // name.
            AddColumn("dbo.OperatorOrganizations", "ParentId", c => c.Int(nullable: false));
        }
    }
}
