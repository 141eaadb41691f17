/*
 * Adds four columns across Credentials, Controllers, Locations and MobileCredentialStatus, and
 * Down drops the same columns in reverse order to undo Up.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class TrackingUpdatesAndLocationDefault : DbMigration
    {
        public override void Up()
        {
            // CardLastWrittenDate and IsDefault are non-nullable, so existing rows must be given a
            // value, while MACAddress and LatestAcsAccessDataHash are nullable strings.
            AddColumn("dbo.Credentials", "CardLastWrittenDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.Controllers", "MACAddress", c => c.String());
            AddColumn("dbo.Locations", "IsDefault", c => c.Boolean(nullable: false));
            AddColumn("dbo.MobileCredentialStatus", "LatestAcsAccessDataHash", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.MobileCredentialStatus", "LatestAcsAccessDataHash");
            DropColumn("dbo.Locations", "IsDefault");
            DropColumn("dbo.Controllers", "MACAddress");
            DropColumn("dbo.Credentials", "CardLastWrittenDate");
        }
    }
}
