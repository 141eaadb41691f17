namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddDoorEnableReaderEncryption : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddDoorEnableReaderEncryption));
        
        string IMigrationMetadata.Id
        {
            get { return "202106152202017_AddDoorEnableReaderEncryption"; }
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
            AddColumn("dbo.Doors", "EncryptReaderCommunications", c => c.Boolean());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Doors", "EncryptReaderCommunications");
        }
    }
}
