/*
 * Creates a SystemSchedules table and an AuditPullScheduleFilters table whose rows each point to
 * one schedule through a required foreign key, and removes both on rollback. Up builds each table
 * with its primary key, plus the foreign key and index on the filter table. Down must remove that
 * foreign key before the referenced table can be dropped.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddSystemSchedules : DbMigration
    {
        public override void Up()
        {
            // Each filter row holds one flag per weekday plus holiday flags. SystemScheduleId is
            // non-nullable, so every filter must belong to an existing schedule. The index on it
            // supports finding a schedule's filters.
            CreateTable(
                "dbo.AuditPullScheduleFilters",
                c => new
                    {
                        AuditPullScheduleFilterId = c.Int(nullable: false, identity: true),
                        AuditActionId = c.Int(nullable: false),
                        AuditLocationTypeId = c.Int(nullable: false),
                        IsGranted = c.Boolean(nullable: false),
                        Device = c.String(),
                        UserId = c.Int(nullable: false),
                        UseHoliday = c.Boolean(nullable: false),
                        Monday = c.Boolean(nullable: false),
                        Tuesday = c.Boolean(nullable: false),
                        Wednesday = c.Boolean(nullable: false),
                        Thursday = c.Boolean(nullable: false),
                        Friday = c.Boolean(nullable: false),
                        Saturday = c.Boolean(nullable: false),
                        Sunday = c.Boolean(nullable: false),
                        Holiday = c.Boolean(nullable: false),
                        SystemScheduleId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.AuditPullScheduleFilterId)
                .ForeignKey("dbo.SystemSchedules", t => t.SystemScheduleId)
                .Index(t => t.SystemScheduleId);
            
            // Enabled is stored as an integer rather than a bit. Only LastBegun and NextRun may be
            // NULL, so inserts must supply LastOp and RunFor.
            CreateTable(
                "dbo.SystemSchedules",
                c => new
                    {
                        SystemScheduleId = c.Int(nullable: false, identity: true),
                        Description = c.String(),
                        Schedule = c.String(),
                        Method = c.String(),
                        Events = c.String(),
                        Enabled = c.Int(nullable: false),
                        ErrorMessage = c.String(),
                        BlockProcess = c.Boolean(nullable: false),
                        LastOp = c.DateTime(nullable: false),
                        AutoTeminate = c.Boolean(nullable: false),
                        RunFor = c.DateTime(nullable: false),
                        LastBegun = c.DateTime(),
                        NextRun = c.DateTime(),
                    })
                .PrimaryKey(t => t.SystemScheduleId);
        }
        
        public override void Down()
        {
            // The constraint goes first because SQL Server refuses to drop a table that a foreign
            // key still references.
            DropForeignKey("dbo.AuditPullScheduleFilters", "SystemScheduleId", "dbo.SystemSchedules");
            DropIndex("dbo.AuditPullScheduleFilters", new[] { "SystemScheduleId" });
            DropTable("dbo.SystemSchedules");
            // Once the constraint is gone, these two tables can be dropped in either order.
            DropTable("dbo.AuditPullScheduleFilters");
        }
    }
}
