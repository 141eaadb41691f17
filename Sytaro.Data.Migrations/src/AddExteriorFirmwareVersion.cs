namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddExteriorFirmwareVersion : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddExteriorFirmwareVersion));
        
        string IMigrationMetadata.Id
        {
            get { return "202104232018150_AddExteriorFirmwareVersion "; }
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
            AddColumn("dbo.DoorExtendedProperties", "ExteriorFirmwareVersion", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DoorExtendedProperties", "ExteriorFirmwareVersion");
        }
    }
}
