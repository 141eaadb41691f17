namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Adds the text EventHash column that ChangedAuditEventEventHashtoanindexedinteger turns into an
    /// integer; no earlier migration of this part creates it, so an empty database needs it here.
    /// </summary>
    public sealed class AddAuditLogEventHash : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddAuditLogEventHash));

        string IMigrationMetadata.Id
        {
            get { return "201712131928397_AddAuditLogEventHash"; }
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
            AddColumn("dbo.AuditLogs", "EventHash", c => c.String());
        }

        public override void Down()
        {
            DropColumn("dbo.AuditLogs", "EventHash");
        }
    }
}
