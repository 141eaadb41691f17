using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data;
using System.Text;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using System.ComponentModel.DataAnnotations;

namespace Sytaro.Data.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class AddedControllerIO : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedControllerIO));
        
        string IMigrationMetadata.Id
        {
            get { return "202406191738190_AddedControllerIO"; }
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
