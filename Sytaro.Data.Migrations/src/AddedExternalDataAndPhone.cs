/*
 * Adds an ExternalData string column to seventeen tables and a MobilePhone column to Users. Up
 * adds all eighteen columns, and Down drops the same eighteen in exactly the reverse order, so
 * running Down after Up returns the schema to its earlier shape. Any data stored in these columns
 * is lost when the migration is rolled back.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedExternalDataAndPhone : DbMigration
    {
        /// <summary>
        /// Each column uses c.String() with no other options, so it is nullable and existing rows
        /// read as null, with no default value or backfill needed.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.AccessProfileDoorGroupPrivileges", "ExternalData", c => c.String());
            AddColumn("dbo.AccessProfiles", "ExternalData", c => c.String());
            AddColumn("dbo.Credentials", "ExternalData", c => c.String());
            AddColumn("dbo.CredentialDoorGroupPrivileges", "ExternalData", c => c.String());
            AddColumn("dbo.DoorGroups", "ExternalData", c => c.String());
            AddColumn("dbo.Doors", "ExternalData", c => c.String());
            AddColumn("dbo.CredentialDoorPrivileges", "ExternalData", c => c.String());
            AddColumn("dbo.TimeSchedules", "ExternalData", c => c.String());
            AddColumn("dbo.TimeIntervals", "ExternalData", c => c.String());
            AddColumn("dbo.Calendars", "ExternalData", c => c.String());
            AddColumn("dbo.Controllers", "ExternalData", c => c.String());
            AddColumn("dbo.Locations", "ExternalData", c => c.String());
            AddColumn("dbo.Users", "ExternalData", c => c.String());
            // Users is the only table that gets a second column here, with MobilePhone stored
            // apart from ExternalData.
            AddColumn("dbo.Users", "MobilePhone", c => c.String());
            AddColumn("dbo.Organizations", "ExternalData", c => c.String());
            AddColumn("dbo.DeliverySchedules", "ExternalData", c => c.String());
            AddColumn("dbo.OperatorMPDs", "ExternalData", c => c.String());
            AddColumn("dbo.AccessProfileDoorPrivileges", "ExternalData", c => c.String());
        }
        
        /// <summary>
        /// Mirrors Up step by step in reverse. If a column is added to or removed from Up, the
        /// matching DropColumn must change here too, or rollback will fail on a missing column or
        /// leave a column behind.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.AccessProfileDoorPrivileges", "ExternalData");
            DropColumn("dbo.OperatorMPDs", "ExternalData");
            DropColumn("dbo.DeliverySchedules", "ExternalData");
            DropColumn("dbo.Organizations", "ExternalData");
            // MobilePhone is dropped before ExternalData because Up added them in the opposite
            // order.
            DropColumn("dbo.Users", "MobilePhone");
            DropColumn("dbo.Users", "ExternalData");
            DropColumn("dbo.Locations", "ExternalData");
            DropColumn("dbo.Controllers", "ExternalData");
            DropColumn("dbo.Calendars", "ExternalData");
            DropColumn("dbo.TimeIntervals", "ExternalData");
            DropColumn("dbo.TimeSchedules", "ExternalData");
            DropColumn("dbo.CredentialDoorPrivileges", "ExternalData");
            DropColumn("dbo.Doors", "ExternalData");
            DropColumn("dbo.DoorGroups", "ExternalData");
            DropColumn("dbo.CredentialDoorGroupPrivileges", "ExternalData");
            DropColumn("dbo.Credentials", "ExternalData");
            DropColumn("dbo.AccessProfiles", "ExternalData");
            DropColumn("dbo.AccessProfileDoorGroupPrivileges", "ExternalData");
        }
    }
}
