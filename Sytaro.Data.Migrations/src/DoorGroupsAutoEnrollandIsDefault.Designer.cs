namespace Sytaro.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class DoorGroupsAutoEnrollandIsDefault : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(DoorGroupsAutoEnrollandIsDefault));
        
        string IMigrationMetadata.Id
        {
            get { return "201710241824028_DoorGroups AutoEnroll and IsDefault"; }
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
