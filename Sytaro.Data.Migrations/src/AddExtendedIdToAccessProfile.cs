namespace Sytaro.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class AddExtendedIdToAccessProfile : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddExtendedIdToAccessProfile));
        
        string IMigrationMetadata.Id
        {
            get { return "202303140307562_AddExtendedIdToAccessProfile"; }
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
            AddColumn("dbo.AccessProfiles", "ExternalId", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.AccessProfiles", "ExternalId");
        }
    }
}
