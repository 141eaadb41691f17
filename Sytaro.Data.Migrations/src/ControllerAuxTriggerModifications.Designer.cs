namespace Sytaro.Data.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class ControllerAuxTriggerModifications : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(ControllerAuxTriggerModifications));
        
        string IMigrationMetadata.Id {
            get { return "202407261810472_ControllerAuxTriggerModifications"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
