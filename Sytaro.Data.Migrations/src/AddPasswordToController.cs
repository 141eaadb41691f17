/*
 * Adds an optional binary PasswordEnc column to Controllers; Down removes it along with its
 * contents.
 */
namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddPasswordToController : DbMigration
    {
        public override void Up()
        {
            // No nullability is set, so existing rows hold NULL.
            AddColumn("dbo.Controllers", "PasswordEnc", c => c.Binary());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Controllers", "PasswordEnc");
        }
    }
}
