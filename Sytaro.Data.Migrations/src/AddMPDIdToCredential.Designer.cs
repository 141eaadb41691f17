namespace Sytaro.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddMPDIdToCredential : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddMPDIdToCredential));
        
        string IMigrationMetadata.Id
        {
            get { return "201711131738218_AddMPDIdToCredential"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
