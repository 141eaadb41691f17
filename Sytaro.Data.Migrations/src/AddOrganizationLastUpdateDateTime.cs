namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Adds the LastUpdateDateTime column that OrganizationUpdates drops; no earlier migration of this
    /// part creates it, so an empty database needs it here.
    /// </summary>
    public sealed class AddOrganizationLastUpdateDateTime : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddOrganizationLastUpdateDateTime));

        string IMigrationMetadata.Id
        {
            get { return "202205181723118_AddOrganizationLastUpdateDateTime"; }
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
            AddColumn("dbo.Organizations", "LastUpdateDateTime", c => c.DateTime(nullable: false));
        }

        public override void Down()
        {
            DropColumn("dbo.Organizations", "LastUpdateDateTime");
        }
    }
}
