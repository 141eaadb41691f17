namespace Sytaro.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class DoorHardwareVariants : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(DoorHardwareVariants));
        
        string IMigrationMetadata.Id
        {
            get { return "202309081759550_DoorHardwareVariants"; }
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
