/*
 * Turns AuditLogs.EventHash from a string into a required integer with an index; Down removes the
 * index and restores the string type.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChangedAuditEventEventHashtoanindexedinteger : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.AuditLogs", "EventHash", c => c.Int(nullable: false));
            CreateIndex("dbo.AuditLogs", "EventHash");
        }
        
        public override void Down()
        {
            // The index has to be removed before the column type can change back.
            DropIndex("dbo.AuditLogs", new[] { "EventHash" });
            AlterColumn("dbo.AuditLogs", "EventHash", c => c.String());
        }
    }
}
