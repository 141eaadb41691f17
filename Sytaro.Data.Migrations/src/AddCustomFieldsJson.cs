namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    /// <summary>
    /// The custom field values of organizations, users, credentials, doors, door groups and user
    /// groups (a JSON object keyed by the definitions' property names). Made from
    /// CommonModelContext's model with tools/efmodel/efmodel.sh.
    /// </summary>
    public partial class AddCustomFieldsJson : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Credentials", "CustomFieldsJson", c => c.String());
            AddColumn("dbo.DoorGroups", "CustomFieldsJson", c => c.String());
            AddColumn("dbo.Doors", "CustomFieldsJson", c => c.String());
            AddColumn("dbo.Users", "CustomFieldsJson", c => c.String());
            AddColumn("dbo.Organizations", "CustomFieldsJson", c => c.String());
            AddColumn("dbo.UserGroups", "CustomFieldsJson", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.UserGroups", "CustomFieldsJson");
            DropColumn("dbo.Organizations", "CustomFieldsJson");
            DropColumn("dbo.Users", "CustomFieldsJson");
            DropColumn("dbo.Doors", "CustomFieldsJson");
            DropColumn("dbo.DoorGroups", "CustomFieldsJson");
            DropColumn("dbo.Credentials", "CustomFieldsJson");
        }
    }
}
