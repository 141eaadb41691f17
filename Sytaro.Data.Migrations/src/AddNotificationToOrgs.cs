/*
 * Ties notification triggers to organizations with a nullable OrganizationId, indexed and
 * foreign-keyed to Organizations, plus a required OrganizationGuid column.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddNotificationToOrgs : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.NotificationTriggers", "OrganizationId", c => c.Int());
            AddColumn("dbo.NotificationTriggers", "OrganizationGuid", c => c.Guid(nullable: false));
            CreateIndex("dbo.NotificationTriggers", "OrganizationId");
            AddForeignKey("dbo.NotificationTriggers", "OrganizationId", "dbo.Organizations", "OrganizationId");
        }
        
        /// <summary>
        /// Undoes Up in reverse: the foreign key is removed before its index and the OrganizationId
        /// column it depends on.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.NotificationTriggers", "OrganizationId", "dbo.Organizations");
            DropIndex("dbo.NotificationTriggers", new[] { "OrganizationId" });
            DropColumn("dbo.NotificationTriggers", "OrganizationGuid");
            DropColumn("dbo.NotificationTriggers", "OrganizationId");
        }
    }
}
