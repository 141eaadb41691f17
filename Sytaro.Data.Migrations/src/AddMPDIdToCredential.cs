/*
 * Adds a required integer MPDId column to Credentials and removes it again on downgrade.
 */
namespace Sytaro.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddMPDIdToCredential : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Credentials", "MPDId", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column discards every stored MPDId.
            DropColumn("dbo.Credentials", "MPDId");
        }
    }
}
