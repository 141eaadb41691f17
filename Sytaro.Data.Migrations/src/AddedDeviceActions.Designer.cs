namespace Sytaro.Data.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class AddedDeviceActions : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedDeviceActions));
        
        string IMigrationMetadata.Id {
            get { return "202407151505307_AddedDeviceActions"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
