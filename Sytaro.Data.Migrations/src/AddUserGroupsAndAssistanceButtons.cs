namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    /// <summary>
    /// The tables of the user groups (with their users), the assistance buttons, the user groups'
    /// buttons, the button presses and the notifications' button triggers. Made from
    /// CommonModelContext's model with tools/efmodel/efmodel.sh.
    /// </summary>
    public partial class AddUserGroupsAndAssistanceButtons : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.AssistanceActionNotifications",
                c => new
                    {
                        AssistanceActionNotificationId = c.Int(nullable: false, identity: true),
                        ActionId = c.String(maxLength: 64),
                        AssistanceButtonConfigurationId = c.Int(nullable: false),
                        UserGroupId = c.Int(nullable: false),
                        ActionDateTime = c.DateTime(nullable: false, precision: 6),
                        UserFirstName = c.String(),
                        UserLastName = c.String(),
                        UserEmail = c.String(),
                        IncomingMessage = c.String(),
                        NearestDeviceDisplay = c.String(),
                        NearestDeviceBluetoothAddress = c.String(),
                        NotificationSent = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AssistanceActionNotificationId)
                .Index(t => t.ActionId, name: "IX_AssistanceActionNotifications_ActionId")
                .Index(t => t.UserGroupId, name: "IX_AssistanceActionNotifications_UserGroupId");
            
            CreateTable(
                "dbo.AssistanceButtonConfigurations",
                c => new
                    {
                        AssistanceButtonConfigurationId = c.Int(nullable: false, identity: true),
                        ButtonLabel = c.String(maxLength: 255),
                        ButtonStyle = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        RequiresConfirmation = c.Boolean(nullable: false),
                        ConfirmationMessage = c.String(),
                        SuccessMessage = c.String(),
                        RequiresNearestDeviceAddress = c.Boolean(nullable: false),
                        RequiresBiometrics = c.Boolean(nullable: false),
                        IncomingMessageSupport = c.Int(nullable: false),
                        Notes = c.String(),
                        DeleteFlag = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AssistanceButtonConfigurationId);
            
            CreateTable(
                "dbo.NotificationAssistanceButtonTriggers",
                c => new
                    {
                        NotificationAssistanceButtonTriggerId = c.Int(nullable: false, identity: true),
                        NotificationId = c.Int(nullable: false),
                        AssistanceButtonConfigurationId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NotificationAssistanceButtonTriggerId)
                .ForeignKey("dbo.AssistanceButtonConfigurations", t => t.AssistanceButtonConfigurationId, cascadeDelete: true)
                .ForeignKey("dbo.NotificationTriggers", t => t.NotificationId, cascadeDelete: true)
                .Index(t => t.NotificationId)
                .Index(t => t.AssistanceButtonConfigurationId);
            
            CreateTable(
                "dbo.UserGroupAssistanceButtons",
                c => new
                    {
                        UserGroupAssistanceButtonId = c.Int(nullable: false, identity: true),
                        UserGroupId = c.Int(nullable: false),
                        AssistanceButtonConfigurationId = c.Int(nullable: false),
                        IsEnabled = c.Boolean(nullable: false),
                        Priority = c.Int(nullable: false),
                        DeleteFlag = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.UserGroupAssistanceButtonId)
                .ForeignKey("dbo.AssistanceButtonConfigurations", t => t.AssistanceButtonConfigurationId, cascadeDelete: true)
                .ForeignKey("dbo.UserGroups", t => t.UserGroupId, cascadeDelete: true)
                .Index(t => t.UserGroupId)
                .Index(t => t.AssistanceButtonConfigurationId);
            
            CreateTable(
                "dbo.UserGroups",
                c => new
                    {
                        UserGroupId = c.Int(nullable: false, identity: true),
                        ExternalId = c.String(maxLength: 255),
                        ExternalData = c.String(),
                        UserGroupName = c.String(),
                        Notes = c.String(),
                        DeleteFlag = c.Boolean(nullable: false),
                        OrganizationGuid = c.Guid(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false, precision: 6),
                        ModifiedDateTime = c.DateTime(nullable: false, precision: 6),
                        AutoEnroll = c.Boolean(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        ShareWithChildrenOrgs = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.UserGroupId)
                .Index(t => t.ExternalId, name: "IX_UserGroups_ExternalId")
                .Index(t => t.OrganizationGuid, name: "IX_UserGroups_OrganizationGuid");
            
            CreateTable(
                "dbo.UserGroupUsers",
                c => new
                    {
                        UserGroupUserId = c.Int(nullable: false, identity: true),
                        UserGroupId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UserGroupUserId)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .ForeignKey("dbo.UserGroups", t => t.UserGroupId, cascadeDelete: true)
                .Index(t => new { t.UserGroupId, t.UserId }, unique: true, name: "IX_UserGroupUsers_UserGroupId_UserId")
                .Index(t => t.UserId, name: "IX_UserGroupUsers_UserId");
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.UserGroupAssistanceButtons", "UserGroupId", "dbo.UserGroups");
            DropForeignKey("dbo.UserGroupUsers", "UserGroupId", "dbo.UserGroups");
            DropForeignKey("dbo.UserGroupUsers", "UserId", "dbo.Users");
            DropForeignKey("dbo.UserGroupAssistanceButtons", "AssistanceButtonConfigurationId", "dbo.AssistanceButtonConfigurations");
            DropForeignKey("dbo.NotificationAssistanceButtonTriggers", "NotificationId", "dbo.NotificationTriggers");
            DropForeignKey("dbo.NotificationAssistanceButtonTriggers", "AssistanceButtonConfigurationId", "dbo.AssistanceButtonConfigurations");
            DropIndex("dbo.UserGroupUsers", "IX_UserGroupUsers_UserId");
            DropIndex("dbo.UserGroupUsers", "IX_UserGroupUsers_UserGroupId_UserId");
            DropIndex("dbo.UserGroups", "IX_UserGroups_OrganizationGuid");
            DropIndex("dbo.UserGroups", "IX_UserGroups_ExternalId");
            DropIndex("dbo.UserGroupAssistanceButtons", new[] { "AssistanceButtonConfigurationId" });
            DropIndex("dbo.UserGroupAssistanceButtons", new[] { "UserGroupId" });
            DropIndex("dbo.NotificationAssistanceButtonTriggers", new[] { "AssistanceButtonConfigurationId" });
            DropIndex("dbo.NotificationAssistanceButtonTriggers", new[] { "NotificationId" });
            DropIndex("dbo.AssistanceActionNotifications", "IX_AssistanceActionNotifications_UserGroupId");
            DropIndex("dbo.AssistanceActionNotifications", "IX_AssistanceActionNotifications_ActionId");
            DropTable("dbo.UserGroupUsers");
            DropTable("dbo.UserGroups");
            DropTable("dbo.UserGroupAssistanceButtons");
            DropTable("dbo.NotificationAssistanceButtonTriggers");
            DropTable("dbo.AssistanceButtonConfigurations");
            DropTable("dbo.AssistanceActionNotifications");
        }
    }
}
