/*
 * Builds the relational schema for the workflow engine through Entity Framework code-first
 * migrations. Up creates each table with its columns, primary key, foreign keys and indexes, and
 * Down removes them again. Design-time definitions live in WorkflowRule, StepRule, ConnectionRule
 * and their tabs, components and settings, all hung off a ProjectSchema. Running instances live in
 * Workflow, WorkflowStep, WorkflowAssign and their components, buttons and attachments. Cascade
 * deletes are set only on chosen parent links, so whether a delete succeeds depends on which
 * incoming keys cascade and which do not. Down works in a fixed order: constraints first, then
 * indexes, then tables.
 */
namespace Sytaro.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Runs when the migration is applied. Every table gets an int identity Id as its clustered
        /// primary key, so the database assigns Ids and inserts leave them out. A column declared
        /// as c.String() with no length becomes unbounded nullable text on SQL Server, so an absent
        /// value is stored as NULL. Every table has a required CreatedDateTime, and all but Log
        /// also have a required ModifiedDateTime. By default c.DateTime maps to the SQL Server
        /// datetime type, whose range does not reach DateTime.MinValue, so a property left at its
        /// default makes the insert fail.
        /// </summary>
        public override void Up()
        {
            // Links two step rules of one workflow rule by name. FromStepRuleName and
            // ToStepRuleName are plain strings, not keys, so renaming a StepRule does not update
            // them, and a name that matches no step is still accepted. The only enforced link is
            // ParentWorkflowRuleId, and it cascades. Example: deleting WorkflowRule 5 removes
            // every ConnectionRule whose ParentWorkflowRuleId is 5. Through their own cascading
            // keys, that also removes those rules' ConnectionRuleCondition rows and the
            // ConnectionWorkflow rows whose ConnectionRuleId pointed at them.
            CreateTable(
                "dbo.ConnectionRule",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FromStepRuleName = c.String(),
                        ToStepRuleName = c.String(),
                        Inputs = c.String(),
                        ParentWorkflowRuleId = c.Int(nullable: false),
                        IsAlwaysFollowed = c.Boolean(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.WorkflowRule", t => t.ParentWorkflowRuleId, cascadeDelete: true)
                .Index(t => t.ParentWorkflowRuleId);
            
            // Holds the conditions of one connection rule through the required, cascading
            // ParentConnectionRuleId, so a condition never outlives its rule.
            // ConnectionRuleCondition_Id is a second, nullable link back into this same table,
            // without cascade, which lets one condition hang under another. A condition cannot be
            // deleted on its own while other conditions still point at it through that column.
            // Order and OutputType are required ints, while MinLenght and MaxLength are stored as
            // text, so the database does not check them as numbers.
            CreateTable(
                "dbo.ConnectionRuleCondition",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Condition = c.String(),
                        OutputConditionValue = c.String(),
                        FailErrorMessage = c.String(),
                        ParentConnectionRuleId = c.Int(nullable: false),
                        OutputType = c.Int(nullable: false),
                        Type = c.String(),
                        Order = c.Int(nullable: false),
                        IsRequired = c.Boolean(nullable: false),
                        ShowIf = c.String(),
                        MinLenght = c.String(),
                        MaxLength = c.String(),
                        Warning = c.String(),
                        ValidationType = c.String(),
                        Placeholder = c.String(),
                        ConnectionRuleCondition_Id = c.Int(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ConnectionRule", t => t.ParentConnectionRuleId, cascadeDelete: true)
                .ForeignKey("dbo.ConnectionRuleCondition", t => t.ConnectionRuleCondition_Id)
                .Index(t => t.ParentConnectionRuleId)
                .Index(t => t.ConnectionRuleCondition_Id);
            
            // Records a connection inside a running workflow. ParentWorkflowId and
            // ConnectionRuleId are both required and both cascade, so the row disappears when
            // either its Workflow or the ConnectionRule it came from is deleted. FromStep and
            // ToStep are names kept as text. ConnectionRuleText is a separate string that the
            // database does not keep in step with the rule. ConnectionDataId is required but has
            // no foreign key. WorkflowStep_Id is an optional link without cascade, so a
            // WorkflowStep cannot be deleted while a row here still names it.
            CreateTable(
                "dbo.ConnectionWorkflow",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FromStep = c.String(),
                        ToStep = c.String(),
                        ConnectionRuleId = c.Int(nullable: false),
                        ConnectionRuleText = c.String(),
                        ConnectionDataId = c.Int(nullable: false),
                        ParentWorkflowId = c.Int(nullable: false),
                        LastSimulationCounter = c.Int(nullable: false),
                        LastRecordedCounter = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        WorkflowStep_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.ConnectionRule", t => t.ConnectionRuleId, cascadeDelete: true)
                .ForeignKey("dbo.Workflow", t => t.ParentWorkflowId, cascadeDelete: true)
                .ForeignKey("dbo.WorkflowStep", t => t.WorkflowStep_Id)
                .Index(t => t.ConnectionRuleId)
                .Index(t => t.ParentWorkflowId)
                .Index(t => t.WorkflowStep_Id);
            
            // Stores a hand-over of work from one user to another across a StartDateTime to
            // EndDateTime window, with OneTime as a required flag. Only DelegateUserId is
            // enforced, and it has cascadeDelete set to false. A User row therefore cannot be
            // deleted while any delegation names it as the delegate, while UserId is never checked
            // against dbo.User. TaskIds is one free-text column, so the task ids listed in it are
            // not checked against any table.
            CreateTable(
                "dbo.Delegation",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        DelegateUserId = c.Int(nullable: false),
                        OneTime = c.Boolean(nullable: false),
                        StartDateTime = c.DateTime(nullable: false),
                        EndDateTime = c.DateTime(nullable: false),
                        TaskIds = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.User", t => t.DelegateUserId, cascadeDelete: false)
                .Index(t => t.DelegateUserId);
            
            // Stores messages tied to a workflow, with required IsRead and IsDeleted flags and a
            // back-link made of module, state and parameter strings. The table declares no foreign
            // keys. WorkflowId is required but unchecked, so a notification stays in place after
            // the Workflow row it names is deleted, and it can name a workflow that never existed.
            CreateTable(
                "dbo.FlagNotification",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        WorkflowId = c.Int(nullable: false),
                        UserModuleGroupName = c.String(),
                        Message = c.String(),
                        IsRead = c.Boolean(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        BackToUrlModule = c.String(),
                        BackToUrlState = c.String(),
                        BackToUrlParameter = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Log rows with a creation time, an int Priority and free-text Category and Message.
            // There is no ModifiedDateTime and no foreign key, so these rows neither depend on nor
            // block any other table.
            CreateTable(
                "dbo.Log",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CreatedDateTime = c.DateTime(nullable: false),
                        Priority = c.Int(nullable: false),
                        Category = c.String(),
                        Message = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Records a login with its time, IP address and client agent text. UserId is required
            // but has no foreign key or index, so rows survive the deletion of the User they name.
            // Nothing stops several rows for the same user.
            CreateTable(
                "dbo.LoggedInUser",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        LoggedInDateTime = c.DateTime(nullable: false),
                        IpAddress = c.String(),
                        ClientAgent = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Describes a category of master data, with HasChildNode and ChildType required on
            // every row. It is the parent side of MasterData.MasterDataTypeId, which cascades, so
            // deleting a type tries to delete all its MasterData rows. That whole delete fails if
            // any of those rows is still named by StepRule.ProjectStateId or
            // WorkflowRule.FormMasterData_Id. It also fails if a MasterData row of another type
            // points at one of them through ParentMasterDataId, because none of those links
            // cascade.
            CreateTable(
                "dbo.MasterDataType",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Icon = c.String(),
                        HasChildNode = c.Boolean(nullable: false),
                        Description = c.String(),
                        ChildType = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // MasterData rows form a tree through the nullable ParentMasterDataId, which points
            // back into this table without cascade. A root has NULL there, and deleting a row
            // fails while any child names it, so a subtree has to be removed leaves first.
            // Example: row 10 has parent NULL and row 11 has parent 10. Deleting 10 alone is
            // refused, while deleting 11 and then 10 succeeds. ExpiryDateTime is required, so a
            // row with no real expiry still has to carry a date. The database stores JsonValue as
            // text without parsing it.
            CreateTable(
                "dbo.MasterData",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Abbreviation = c.String(),
                        JsonValue = c.String(),
                        ExpiryDateTime = c.DateTime(nullable: false),
                        ParentMasterDataId = c.Int(),
                        MasterDataTypeId = c.Int(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        OrderNumber = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.MasterData", t => t.ParentMasterDataId)
                .ForeignKey("dbo.MasterDataType", t => t.MasterDataTypeId, cascadeDelete: true)
                .Index(t => t.ParentMasterDataId)
                .Index(t => t.MasterDataTypeId);
            
            // Personnel entries form a tree through the nullable ParentPersonnelId, a
            // self-reference without cascade. A root has NULL, and a node with children cannot be
            // deleted until those children are deleted or re-parented. User.PersonnelId and
            // UserPersonnel.PersonnelId are plain ints, not foreign keys to this table. Deleting a
            // Personnel row therefore neither touches those rows nor is blocked by them.
            CreateTable(
                "dbo.Personnel",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        OrderNumber = c.Int(nullable: false),
                        Name = c.String(),
                        Code = c.String(),
                        Description = c.String(),
                        ParentPersonnelId = c.Int(),
                        Color = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Personnel", t => t.ParentPersonnelId)
                .Index(t => t.ParentPersonnelId);
            
            // Holds profile text fields and two required permission flags. The table has no
            // foreign keys and no user column, so nothing in the database ties a profile to a User
            // row.
            CreateTable(
                "dbo.Profile",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Picture = c.String(),
                        Address = c.String(),
                        Phone = c.String(),
                        BackGroundImage = c.String(),
                        AllowNotification = c.Boolean(nullable: false),
                        AllowImageUploadToSalesforce = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Holds each project's connection, directory-login and client API settings as nullable
            // unbounded strings, plus a required int State. It is the cascading parent of
            // ProjectSchema through ProjectId. Deleting a project therefore tries to delete its
            // schemas and, through WorkflowRule.ProjectSchemaId, the workflow rules under them.
            // Workflow.ProjectId and WorkflowRule.ProjectId are plain required ints, not foreign
            // keys, so a project delete neither follows them nor is stopped by them.
            CreateTable(
                "dbo.Project",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Code = c.String(),
                        AppPath = c.String(),
                        Url = c.String(),
                        ClientDatabaseConnectionString = c.String(),
                        AuthenticationType = c.String(),
                        LdapDomain = c.String(),
                        LdapEmail = c.String(),
                        LdapServer = c.String(),
                        LdapUserName = c.String(),
                        LdapPassword = c.String(),
                        ClientApiVersion = c.String(),
                        ClientApiUrl = c.String(),
                        ClientApiKey = c.String(),
                        ClientApiUserName = c.String(),
                        ClientApiPassword = c.String(),
                        AuthUrl = c.String(),
                        State = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Ties a Version number to one project. BusinessDataId, FormRelationShipId, WorkflowId
            // and StepId are required ints that no foreign key checks. ProjectId is required and
            // cascades from Project. WorkflowRule.ProjectSchemaId cascades from this table while
            // StepRule.ProjectSchemaId does not, so those two child tables react differently when
            // a schema row is removed.
            CreateTable(
                "dbo.ProjectSchema",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ProjectId = c.Int(nullable: false),
                        BusinessDataId = c.Int(nullable: false),
                        FormRelationShipId = c.Int(nullable: false),
                        WorkflowId = c.Int(nullable: false),
                        StepId = c.Int(nullable: false),
                        Version = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Project", t => t.ProjectId, cascadeDelete: true)
                .Index(t => t.ProjectId);
            
            // Defines a named role with a required IsDefault flag and OrderNumber. UserRole.RoleId
            // and UserModuleGroup.RoleId hold role ids without foreign keys. Deleting a role is
            // therefore never blocked by them, and it leaves those rows holding an Id that no
            // longer exists.
            CreateTable(
                "dbo.Role",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        IsDefault = c.Boolean(nullable: false),
                        OrderNumber = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // A StepRule goes with its WorkflowRule through the cascade; ProjectSchemaId doesn't cascade.
            // ProjectStateId is an optional link to MasterData without cascade. Deleting a
            // StepRule removes its tabs and attachments. The delete fails while
            // WorkflowStep.ParentWorkflowStepId still points at it, or while a component sits on
            // one of its tabs. Deadline is a required int, so a step without a deadline still
            // stores a number. UserId is unchecked.
            CreateTable(
                "dbo.StepRule",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Address = c.String(),
                        Type = c.String(),
                        Name = c.String(),
                        Responsible = c.String(),
                        Follower = c.String(),
                        ParentWorkflowRuleId = c.Int(nullable: false),
                        Reminder1 = c.String(),
                        Reminder2 = c.String(),
                        Reminder3 = c.String(),
                        Deadline = c.Int(nullable: false),
                        IsSendNotification = c.Boolean(nullable: false),
                        JsonFlagTemplate = c.String(),
                        JsonAssignTemplate = c.String(),
                        IsUpdateProjectState = c.Boolean(nullable: false),
                        UpdateProjectStateTo = c.String(),
                        JsonSubjectModel = c.String(),
                        IsApproval = c.Boolean(nullable: false),
                        IsBack = c.Boolean(nullable: false),
                        IsMultiPlex = c.Boolean(nullable: false),
                        IsStartingPoint = c.Boolean(nullable: false),
                        IsEndPoint = c.Boolean(nullable: false),
                        IsBackgroundTask = c.Boolean(nullable: false),
                        JsonBackgroundTask = c.String(),
                        IsOtherActionAfterApprove = c.Boolean(nullable: false),
                        IsOtherActionAfterFinish = c.Boolean(nullable: false),
                        IsOtherActionAfterReject = c.Boolean(nullable: false),
                        OtherActionAfterApprove = c.String(),
                        OtherActionAfterFinish = c.String(),
                        OtherActionAfterReject = c.String(),
                        IsCanceled = c.Boolean(nullable: false),
                        IsTaskCanBeCanceled = c.Boolean(nullable: false),
                        IsFileCanBeShared = c.Boolean(nullable: false),
                        AdvanceFunction = c.String(),
                        OrderNumber = c.Int(nullable: false),
                        IsDisabled = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        UserId = c.Int(nullable: false),
                        ProjectSchemaId = c.Int(nullable: false),
                        ProjectStateId = c.Int(),
                        IsNew = c.Boolean(nullable: false),
                        IsInherit = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.MasterData", t => t.ProjectStateId)
                .ForeignKey("dbo.ProjectSchema", t => t.ProjectSchemaId, cascadeDelete: false)
                .ForeignKey("dbo.WorkflowRule", t => t.ParentWorkflowRuleId, cascadeDelete: true)
                .Index(t => t.ParentWorkflowRuleId)
                .Index(t => t.ProjectSchemaId)
                .Index(t => t.ProjectStateId);
            
            // Stores files attached to a step rule, with the file details kept as JSON text in
            // JsonFile. ParentStepRuleId is required and cascades, so attachments go with their
            // StepRule and therefore also with the WorkflowRule above it. IsActive and IsLocked
            // are required flags on every row.
            CreateTable(
                "dbo.StepRuleAttachment",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Title = c.String(),
                        JsonFile = c.String(),
                        ParentStepRuleId = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.StepRule", t => t.ParentStepRuleId, cascadeDelete: true)
                .Index(t => t.ParentStepRuleId);
            
            // Stores form components designed for a step rule. A component can sit on a tab
            // through the nullable StepRuleTab_Id, and inside another component through the
            // nullable StepRuleComponent_Id. Neither link cascades, so a parent component that
            // still holds child components cannot be deleted. ParentComponentId and
            // ParentComponentType are required ints with no foreign key, a separate parent
            // reference that the database leaves unchecked. The condition columns are kept as
            // text, and the database does not interpret them. The component's settings in
            // StepRuleComponentSetting cascade from it.
            CreateTable(
                "dbo.StepRuleComponent",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ControlType = c.String(),
                        Title = c.String(),
                        Label = c.String(),
                        LabelCondition = c.String(),
                        FieldName = c.String(),
                        Description = c.String(),
                        DefaultValue = c.String(),
                        DefaultValueCondition = c.String(),
                        DefaultValueForState = c.String(),
                        ReadOnlyCondition = c.String(),
                        IsIgnoreReadOnlyForApprover = c.Boolean(nullable: false),
                        RequiredCondition = c.String(),
                        VisibleCondition = c.String(),
                        EditableCondition = c.String(),
                        LookupBindType = c.String(),
                        ImageUrl = c.String(),
                        LinkUrl = c.String(),
                        OrderNumber = c.Int(nullable: false),
                        LookupTypes = c.String(),
                        BulkActions = c.String(),
                        RowFlag = c.String(),
                        DefaultSort = c.Int(nullable: false),
                        RowSearchable = c.String(),
                        RowSelectable = c.String(),
                        DateTimeFormat = c.String(),
                        GridHeights = c.String(),
                        GridWidths = c.String(),
                        ParentComponentId = c.Int(nullable: false),
                        ParentComponentType = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        StepRuleTab_Id = c.Int(),
                        StepRuleComponent_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.StepRuleTab", t => t.StepRuleTab_Id)
                .ForeignKey("dbo.StepRuleComponent", t => t.StepRuleComponent_Id)
                .Index(t => t.StepRuleTab_Id)
                .Index(t => t.StepRuleComponent_Id);
            
            // Stores variable and value pairs for one design component, ordered by OrderNumber,
            // with IsConstant required on every row. ParentStepRuleComponentId is required and
            // cascades. Example: deleting StepRuleComponent 7 removes every setting whose
            // ParentStepRuleComponentId is 7, and leaves settings of other components alone.
            CreateTable(
                "dbo.StepRuleComponentSetting",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        IsConstant = c.Boolean(nullable: false),
                        Variable = c.String(),
                        Value = c.String(),
                        ParentStepRuleComponentId = c.Int(nullable: false),
                        OrderNumber = c.Int(nullable: false),
                        ValueRelatedList = c.String(),
                        ValueCondition = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.StepRuleComponent", t => t.ParentStepRuleComponentId, cascadeDelete: true)
                .Index(t => t.ParentStepRuleComponentId);
            
            // Stores the tabs of a step rule, ordered by OrderNumber, with required IsActive and
            // IsLocked flags. ParentStepRuleId is required and cascades, so a StepRule delete
            // reaches its tabs. A tab that still holds components can only go once those
            // components have been deleted or had their StepRuleTab_Id cleared.
            CreateTable(
                "dbo.StepRuleTab",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ParentStepRuleId = c.Int(nullable: false),
                        Name = c.String(),
                        OrderNumber = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.StepRule", t => t.ParentStepRuleId, cascadeDelete: true)
                .Index(t => t.ParentStepRuleId);
            
            // Stores user accounts with login token strings, three required access flags and
            // IsActive. Delegation.DelegateUserId is the only foreign key aimed at this table. A
            // user can therefore be deleted while other tables still hold its Id in their UserId
            // columns, but not while it is named as a delegate. PersonnelId and LastLoginDateTime
            // are required, so every row carries a personnel number and a login time, even before
            // a first login.
            CreateTable(
                "dbo.User",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Username = c.String(),
                        PersonnelId = c.Int(nullable: false),
                        LdapDomainName = c.String(),
                        LdapEmail = c.String(),
                        IdentityToken = c.String(),
                        AuthToken = c.String(),
                        AuthQuery = c.String(),
                        HaveAccessToClient = c.Boolean(nullable: false),
                        HaveAccessToWorkflow = c.Boolean(nullable: false),
                        HaveAccessToPg = c.Boolean(nullable: false),
                        LastLoginDateTime = c.DateTime(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Modules arranged in a tree through the nullable ParentUserModuleId, a self-reference
            // without cascade. Top-level modules have NULL there, and a module with child modules
            // cannot be deleted until those children are. Order, Active and PermissionType are
            // required. Deleting a module removes its UserModuleGroup rows through their cascading
            // UserModuleId.
            CreateTable(
                "dbo.UserModule",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Caption = c.String(),
                        FaIcon = c.String(),
                        ParentUserModuleId = c.Int(),
                        UrlController = c.String(),
                        Order = c.Int(nullable: false),
                        Active = c.Boolean(nullable: false),
                        DataSource = c.String(),
                        PermissionType = c.Int(nullable: false),
                        State = c.String(),
                        StateParameter = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.UserModule", t => t.ParentUserModuleId)
                .Index(t => t.ParentUserModuleId);
            
            // Per-module permission rows with required Active, insert, edit, delete and view
            // flags. UserModuleId is required and cascades from UserModule. UserId and RoleId are
            // both required ints without foreign keys, so every row must hold a number in each,
            // and neither is checked against User or Role.
            CreateTable(
                "dbo.UserModuleGroup",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserModuleId = c.Int(nullable: false),
                        Active = c.Boolean(nullable: false),
                        IsAllowInsert = c.Boolean(nullable: false),
                        IsAllowEdit = c.Boolean(nullable: false),
                        IsAllowDelete = c.Boolean(nullable: false),
                        IsAllowView = c.Boolean(nullable: false),
                        UserId = c.Int(nullable: false),
                        RoleId = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.UserModule", t => t.UserModuleId, cascadeDelete: true)
                .Index(t => t.UserModuleId);
            
            // Pairs a UserId with a PersonnelId. Neither column has a foreign key, index or unique
            // constraint, so the same pair can be stored twice. Rows also outlive the User or
            // Personnel row they name.
            CreateTable(
                "dbo.UserPersonnel",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        PersonnelId = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Pairs a UserId with a RoleId, with no foreign keys and no unique constraint.
            // Example: inserting user 3 with role 2 twice yields two separate rows. Lookups by
            // either column have no index to use.
            CreateTable(
                "dbo.UserRole",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        RoleId = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Stores named variables with a JavascriptCondition string, a description and a Type
            // label, all as text. The table stands alone, with no foreign keys in or out.
            CreateTable(
                "dbo.Variable",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        JavascriptCondition = c.String(),
                        Description = c.String(),
                        Type = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Stores running workflow instances. The table declares no foreign keys of its own.
            // ProjectId, UserId, ParentWorkflowRuleId and ProjectSchemaId are required ints, and
            // ParentWorkflowId and ParentRecordId are nullable ints, all unchecked. So a Workflow
            // is not removed when its project, rule or schema is. CurrentStep is an int held
            // beside the CurrentStepRuleName string. StartedDateTime and FinishedDateTime are both
            // required, so an unfinished instance still stores a FinishedDateTime. Deleting a
            // workflow cascades to its ConnectionWorkflow and WorkflowButtonsCommand rows, but
            // fails while WorkflowStep or WorkflowAssign rows point at it.
            CreateTable(
                "dbo.Workflow",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        JsonData = c.String(),
                        ParentWorkflowId = c.Int(),
                        Type = c.Int(nullable: false),
                        Name = c.String(),
                        Description = c.String(),
                        FormRelationshipName = c.String(),
                        StepXY = c.String(),
                        IsParent = c.Boolean(nullable: false),
                        OrderNumber = c.Int(nullable: false),
                        IsDisabled = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        UserId = c.Int(nullable: false),
                        ProjectId = c.Int(nullable: false),
                        StartedDateTime = c.DateTime(nullable: false),
                        FinishedDateTime = c.DateTime(nullable: false),
                        CurrentStep = c.Int(nullable: false),
                        CurrentStepRuleName = c.String(),
                        ParentRecordId = c.Int(),
                        ParentWorkflowRuleId = c.Int(nullable: false),
                        ProjectState = c.String(),
                        ProjectSchemaId = c.Int(nullable: false),
                        IsApproved = c.Boolean(nullable: false),
                        IsRejected = c.Boolean(nullable: false),
                        IsCanceled = c.Boolean(nullable: false),
                        IsStop = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Stores one history entry per workflow action, numbered by ActionNo. WorkflowId,
            // UserId and the nullable ParentId have no foreign keys. History therefore survives
            // the deletion of the workflow it describes, and it never blocks that delete.
            CreateTable(
                "dbo.WorkflowActionHistory",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        WorkflowId = c.Int(nullable: false),
                        ParentId = c.Int(),
                        Title = c.String(),
                        Message = c.String(),
                        StepRuleName = c.String(),
                        ActionNo = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Stores task assignments within a running workflow. ParentWorkflowId is required but
            // not a foreign key. Workflow_Id, WorkflowStep_Id and StepRuleComponent_Id are
            // nullable foreign keys without cascade, so an assignment blocks deleting the
            // Workflow, WorkflowStep or StepRuleComponent it names through them. StepRuleId and
            // ConnectionRuleId are nullable ints with no constraint. Responsible, Follower and the
            // step rule names are plain text. Deleting an assignment cascades to its
            // WorkflowAssignAttachment rows, but fails while a WorkflowButtonsCommand row names
            // it.
            CreateTable(
                "dbo.WorkflowAssign",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Comment = c.String(),
                        _Status = c.Int(nullable: false),
                        TaskNo = c.Int(nullable: false),
                        IsAssigned = c.Boolean(nullable: false),
                        IsFlagged = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        IsEmail = c.Boolean(nullable: false),
                        StartDateTime = c.DateTime(nullable: false),
                        EndDateTime = c.DateTime(nullable: false),
                        FromStepRuleName = c.String(),
                        ToStepRuleName = c.String(),
                        Responsible = c.String(),
                        Follower = c.String(),
                        ParentWorkflowId = c.Int(nullable: false),
                        FormRelationshipName = c.String(),
                        JsonFlagTemplate = c.String(),
                        JsonAssignTemplate = c.String(),
                        IsApprove = c.Boolean(nullable: false),
                        IsReject = c.Boolean(nullable: false),
                        IsFinish = c.Boolean(nullable: false),
                        IsCanceled = c.Boolean(nullable: false),
                        BackToType = c.Int(nullable: false),
                        BackTo = c.String(),
                        PassedStatus = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        StepRuleComponent_Id = c.Int(),
                        Workflow_Id = c.Int(),
                        WorkflowStep_Id = c.Int(),
                        StepRuleId = c.Int(),
                        ConnectionRuleId = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.StepRuleComponent", t => t.StepRuleComponent_Id)
                .ForeignKey("dbo.Workflow", t => t.Workflow_Id)
                .ForeignKey("dbo.WorkflowStep", t => t.WorkflowStep_Id)
                .Index(t => t.StepRuleComponent_Id)
                .Index(t => t.Workflow_Id)
                .Index(t => t.WorkflowStep_Id);
            
            // Stores files attached to one assignment. ParentWorkflowAssignId is required and
            // cascades, so attachments are removed with their WorkflowAssign. InSchema, IsActive
            // and IsLocked are required flags on every row.
            CreateTable(
                "dbo.WorkflowAssignAttachment",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ParentWorkflowAssignId = c.Int(nullable: false),
                        InSchema = c.Boolean(nullable: false),
                        Title = c.String(),
                        JsonFile = c.String(),
                        IsActive = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.WorkflowAssign", t => t.ParentWorkflowAssignId, cascadeDelete: true)
                .Index(t => t.ParentWorkflowAssignId);
            
            // Stores buttons shown for a running step. WorkflowStepId and ParentWorkflowId are
            // required and both cascade, so a button goes with either its step or its workflow.
            // WorkflowAssignId and WorkflowComponentId are optional links without cascade, so an
            // assignment or component still named by a button cannot be deleted. The remaining
            // columns describe the button as text, with Dialog, IsAdvance, OrderNumber and State
            // required.
            CreateTable(
                "dbo.WorkflowButtonsCommand",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        WorkflowStepId = c.Int(nullable: false),
                        WorkflowAssignId = c.Int(),
                        WorkflowComponentId = c.Int(),
                        JsonValue = c.String(),
                        TabName = c.String(),
                        Caption = c.String(),
                        Widht = c.String(),
                        Height = c.String(),
                        Dialog = c.Boolean(nullable: false),
                        Query = c.String(),
                        FacheName = c.String(),
                        ClassName = c.String(),
                        FlagText = c.String(),
                        AssignText = c.String(),
                        Function = c.String(),
                        AdvanceFunction = c.String(),
                        IsAdvance = c.Boolean(nullable: false),
                        OrderNumber = c.Int(nullable: false),
                        ParentWorkflowId = c.Int(nullable: false),
                        State = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Workflow", t => t.ParentWorkflowId, cascadeDelete: true)
                .ForeignKey("dbo.WorkflowAssign", t => t.WorkflowAssignId)
                .ForeignKey("dbo.WorkflowComponent", t => t.WorkflowComponentId)
                .ForeignKey("dbo.WorkflowStep", t => t.WorkflowStepId, cascadeDelete: true)
                .Index(t => t.WorkflowStepId)
                .Index(t => t.WorkflowAssignId)
                .Index(t => t.WorkflowComponentId)
                .Index(t => t.ParentWorkflowId);
            
            // Stores component instances in a running workflow. It repeats StepRuleComponent's
            // columns from ControlType through ParentComponentType and adds a required
            // ParentStepRuleComponentId, which is not a foreign key, so the number stays after the
            // design component is deleted. WorkflowStep_Id places the component on a step, and
            // WorkflowComponentId nests it inside another component. Both links are nullable and
            // non-cascading, so neither that step nor that parent component can be deleted while
            // the link is set.
            CreateTable(
                "dbo.WorkflowComponent",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ControlType = c.String(),
                        Title = c.String(),
                        Label = c.String(),
                        LabelCondition = c.String(),
                        FieldName = c.String(),
                        Description = c.String(),
                        DefaultValue = c.String(),
                        DefaultValueCondition = c.String(),
                        DefaultValueForState = c.String(),
                        ReadOnlyCondition = c.String(),
                        IsIgnoreReadOnlyForApprover = c.Boolean(nullable: false),
                        RequiredCondition = c.String(),
                        VisibleCondition = c.String(),
                        EditableCondition = c.String(),
                        LookupBindType = c.String(),
                        ImageUrl = c.String(),
                        LinkUrl = c.String(),
                        OrderNumber = c.Int(nullable: false),
                        LookupTypes = c.String(),
                        BulkActions = c.String(),
                        RowFlag = c.String(),
                        DefaultSort = c.Int(nullable: false),
                        RowSearchable = c.String(),
                        RowSelectable = c.String(),
                        DateTimeFormat = c.String(),
                        GridHeights = c.String(),
                        GridWidths = c.String(),
                        ParentComponentId = c.Int(nullable: false),
                        ParentComponentType = c.Int(nullable: false),
                        ParentStepRuleComponentId = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        WorkflowStep_Id = c.Int(),
                        WorkflowComponentId = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.WorkflowStep", t => t.WorkflowStep_Id)
                .ForeignKey("dbo.WorkflowComponent", t => t.WorkflowComponentId)
                .Index(t => t.WorkflowStep_Id)
                .Index(t => t.WorkflowComponentId);
            
            // Stores settings for component instances, with the same columns as
            // StepRuleComponentSetting plus ParentComponentId. Unlike that table, it declares no
            // foreign key or index. Its rows are therefore not removed when a WorkflowComponent is
            // deleted, and they never block that delete.
            CreateTable(
                "dbo.WorkflowComponentSetting",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        IsConstant = c.Boolean(nullable: false),
                        Variable = c.String(),
                        Value = c.String(),
                        ParentStepRuleComponentId = c.Int(nullable: false),
                        OrderNumber = c.Int(nullable: false),
                        ValueRelatedList = c.String(),
                        ValueCondition = c.String(),
                        ParentComponentId = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Stores workflow definitions. ProjectSchemaId is required and cascades, which gives
            // the delete chain Project to ProjectSchema to WorkflowRule, and on to the StepRule
            // and ConnectionRule rows under it. FormMasterData_Id is a nullable, non-cascading
            // link to MasterData, so that MasterData row cannot be deleted while a rule names it.
            // FormTypeId, ProjectId and UserId carry no constraint.
            CreateTable(
                "dbo.WorkflowRule",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Type = c.String(),
                        Name = c.String(),
                        Description = c.String(),
                        Code = c.String(),
                        Order = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        ProjectId = c.Int(nullable: false),
                        ProjectSchemaId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        IsAssignment = c.Boolean(nullable: false),
                        IsRequest = c.Boolean(nullable: false),
                        IsParent = c.Boolean(nullable: false),
                        IsEmail = c.Boolean(nullable: false),
                        IsDisabled = c.Boolean(nullable: false),
                        IsApproval = c.Boolean(nullable: false),
                        FormTypeId = c.Int(),
                        FormMasterData_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.MasterData", t => t.FormMasterData_Id)
                .ForeignKey("dbo.ProjectSchema", t => t.ProjectSchemaId, cascadeDelete: true)
                .Index(t => t.ProjectSchemaId)
                .Index(t => t.FormMasterData_Id);
            
            // Stores the steps of a running workflow. ParentWorkflowId and Workflow_Id are two
            // separate nullable links to Workflow. WorkflowStep_Id is a nullable self-link, and
            // ParentWorkflowStepId points to dbo.StepRule rather than to this table. None of these
            // links cascades. A step is the cascading parent of its WorkflowTab and
            // WorkflowButtonsCommand rows. It cannot be deleted while a WorkflowStepAttachment,
            // WorkflowComponent, WorkflowAssign, ConnectionWorkflow or child WorkflowStep still
            // references it. SchemaStepRuleId and JsScriptId have no foreign key.
            CreateTable(
                "dbo.WorkflowStep",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        UpdatedProjectStateTo = c.String(),
                        OrderNumber = c.Int(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                        ParentWorkflowId = c.Int(),
                        SchemaStepRuleId = c.Int(),
                        ParentWorkflowStepId = c.Int(),
                        JsScriptId = c.Int(nullable: false),
                        _Status = c.Int(nullable: false),
                        IsApproval = c.Boolean(nullable: false),
                        SchemaData = c.String(),
                        StepAction = c.String(),
                        CodeName = c.String(),
                        IfCondition = c.String(),
                        ThenStep = c.String(),
                        ElseStep = c.String(),
                        IsFormCreated = c.Boolean(nullable: false),
                        Ids = c.String(),
                        ProjectState = c.String(),
                        _IsNew = c.Boolean(nullable: false),
                        _IsModified = c.Boolean(nullable: false),
                        Workflow_Id = c.Int(),
                        WorkflowStep_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.StepRule", t => t.ParentWorkflowStepId)
                .ForeignKey("dbo.Workflow", t => t.ParentWorkflowId)
                .ForeignKey("dbo.Workflow", t => t.Workflow_Id)
                .ForeignKey("dbo.WorkflowStep", t => t.WorkflowStep_Id)
                .Index(t => t.ParentWorkflowId)
                .Index(t => t.ParentWorkflowStepId)
                .Index(t => t.Workflow_Id)
                .Index(t => t.WorkflowStep_Id);
            
            // Stores the tabs of a running step, ordered by OrderNumber. ParentWorkflowStepId is
            // required and cascades, so tabs are removed with their step. No other table's foreign
            // key points here, so a tab never blocks a delete.
            CreateTable(
                "dbo.WorkflowTab",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ParentWorkflowStepId = c.Int(nullable: false),
                        Name = c.String(),
                        OrderNumber = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.WorkflowStep", t => t.ParentWorkflowStepId, cascadeDelete: true)
                .Index(t => t.ParentWorkflowStepId);
            
            // Stores files attached to a running step. Unlike the other attachment tables,
            // ParentWorkflowStepId is nullable and does not cascade, so an attachment may belong
            // to no step. A step that has attachments can only be deleted after they are deleted
            // or detached.
            CreateTable(
                "dbo.WorkflowStepAttachment",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Title = c.String(),
                        JsonFile = c.String(),
                        ParentWorkflowStepId = c.Int(),
                        IsActive = c.Boolean(nullable: false),
                        IsLocked = c.Boolean(nullable: false),
                        CreatedDateTime = c.DateTime(nullable: false),
                        ModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.WorkflowStep", t => t.ParentWorkflowStepId)
                .Index(t => t.ParentWorkflowStepId);
            
        }
        
        /// <summary>
        /// Reverses Up in three passes. Every foreign key goes first, so by the time the table
        /// drops run no table is still referenced, and they can run in the order listed whatever
        /// the links between the tables. Indexes go next and tables last. Each call finds its
        /// target by the name Entity Framework builds from the table and column arguments. Those
        /// arguments therefore have to match what Up declared, or the drop finds nothing to remove.
        /// </summary>
        public override void Down()
        {
            // The constraint name dropped here is built the same way Up's ForeignKey built it,
            // from dependent table, principal table and column, giving
            // FK_dbo.WorkflowStepAttachment_dbo.WorkflowStep_ParentWorkflowStepId.
            DropForeignKey("dbo.WorkflowStepAttachment", "ParentWorkflowStepId", "dbo.WorkflowStep");
            // The self-link on WorkflowStep is dropped with the others, because dbo.WorkflowStep
            // would otherwise still reference itself when its table drop comes.
            DropForeignKey("dbo.WorkflowStep", "WorkflowStep_Id", "dbo.WorkflowStep");
            DropForeignKey("dbo.WorkflowTab", "ParentWorkflowStepId", "dbo.WorkflowStep");
            DropForeignKey("dbo.WorkflowStep", "Workflow_Id", "dbo.Workflow");
            DropForeignKey("dbo.WorkflowStep", "ParentWorkflowId", "dbo.Workflow");
            // Removes the link from WorkflowStep to StepRule, which would otherwise keep
            // dbo.StepRule referenced when the table drops run.
            DropForeignKey("dbo.WorkflowStep", "ParentWorkflowStepId", "dbo.StepRule");
            DropForeignKey("dbo.WorkflowRule", "ProjectSchemaId", "dbo.ProjectSchema");
            DropForeignKey("dbo.WorkflowRule", "FormMasterData_Id", "dbo.MasterData");
            // Dropping a cascading key also removes its cascade behaviour, so from here on
            // deleting a WorkflowStep no longer clears its button rows.
            DropForeignKey("dbo.WorkflowButtonsCommand", "WorkflowStepId", "dbo.WorkflowStep");
            // This is WorkflowComponent's link back into its own table. Self-references must go
            // before their table, just like links between tables.
            DropForeignKey("dbo.WorkflowComponent", "WorkflowComponentId", "dbo.WorkflowComponent");
            DropForeignKey("dbo.WorkflowButtonsCommand", "WorkflowComponentId", "dbo.WorkflowComponent");
            DropForeignKey("dbo.WorkflowComponent", "WorkflowStep_Id", "dbo.WorkflowStep");
            DropForeignKey("dbo.WorkflowButtonsCommand", "WorkflowAssignId", "dbo.WorkflowAssign");
            DropForeignKey("dbo.WorkflowButtonsCommand", "ParentWorkflowId", "dbo.Workflow");
            // Drops the cascading link from attachments to assignments, so WorkflowAssign no
            // longer has this incoming reference.
            DropForeignKey("dbo.WorkflowAssignAttachment", "ParentWorkflowAssignId", "dbo.WorkflowAssign");
            DropForeignKey("dbo.WorkflowAssign", "WorkflowStep_Id", "dbo.WorkflowStep");
            DropForeignKey("dbo.WorkflowAssign", "Workflow_Id", "dbo.Workflow");
            DropForeignKey("dbo.WorkflowAssign", "StepRuleComponent_Id", "dbo.StepRuleComponent");
            DropForeignKey("dbo.StepRule", "ParentWorkflowRuleId", "dbo.WorkflowRule");
            DropForeignKey("dbo.WorkflowRule", "ParentWorkflowRuleId", "dbo.WorkflowRule");
            // UserModuleGroup is the only table with a foreign key into UserModule besides
            // UserModule's own parent link on the next line.
            DropForeignKey("dbo.UserModuleGroup", "UserModuleId", "dbo.UserModule");
            DropForeignKey("dbo.UserModule", "ParentUserModuleId", "dbo.UserModule");
            DropForeignKey("dbo.StepRule", "ParentWorkflowRuleId", "dbo.StepRule");
            // Drops the nesting link between design components, leaving only the tab link and the
            // settings link into StepRuleComponent.
            DropForeignKey("dbo.StepRuleComponent", "StepRuleComponent_Id", "dbo.StepRuleComponent");
            DropForeignKey("dbo.StepRuleComponentSetting", "ParentStepRuleComponentId", "dbo.StepRuleComponent");
            DropForeignKey("dbo.StepRuleTab", "ParentStepRuleId", "dbo.StepRule");
            // Drops the link from components to tabs. This is the link that blocks deleting a tab
            // that still holds components.
            DropForeignKey("dbo.StepRuleComponent", "StepRuleTab_Id", "dbo.StepRuleTab");
            DropForeignKey("dbo.StepRuleAttachment", "ParentStepRuleId", "dbo.StepRule");
            DropForeignKey("dbo.StepRule", "ProjectSchemaId", "dbo.ProjectSchema");
            DropForeignKey("dbo.StepRule", "ProjectStateId", "dbo.MasterData");
            // ProjectSchema's link to Project is the only foreign key on either of these two
            // tables' outgoing side.
            DropForeignKey("dbo.ProjectSchema", "ProjectId", "dbo.Project");
            // The cascading link from MasterData to its type goes first, then the MasterData
            // self-link on the next line.
            DropForeignKey("dbo.MasterData", "MasterDataTypeId", "dbo.MasterDataType");
            DropForeignKey("dbo.MasterData", "ParentMasterDataId", "dbo.MasterData");
            DropForeignKey("dbo.Personnel", "ParentPersonnelId", "dbo.Personnel");
            // Delegation.DelegateUserId is the only foreign key aimed at dbo.User. After this
            // call, nothing references that table.
            DropForeignKey("dbo.Delegation", "DelegateUserId", "dbo.User");
            DropForeignKey("dbo.ConnectionWorkflow", "WorkflowStep_Id", "dbo.WorkflowStep");
            DropForeignKey("dbo.ConnectionWorkflow", "ParentWorkflowId", "dbo.Workflow");
            DropForeignKey("dbo.ConnectionWorkflow", "ConnectionRuleId", "dbo.ConnectionRule");
            // Drops ConnectionRuleCondition's link back into its own table.
            DropForeignKey("dbo.ConnectionRuleCondition", "ConnectionRuleCondition_Id", "dbo.ConnectionRuleCondition");
            DropForeignKey("dbo.ConnectionRuleCondition", "ParentConnectionRuleId", "dbo.ConnectionRule");
            // Last constraint drop. After it, no table in this schema references another, and the
            // index and table drops can follow.
            DropForeignKey("dbo.ConnectionRule", "ParentWorkflowRuleId", "dbo.WorkflowRule");
            // Index drops use the same naming Up used, IX_ followed by the column names, so this
            // removes IX_ParentWorkflowStepId on dbo.WorkflowStepAttachment.
            DropIndex("dbo.WorkflowStepAttachment", new[] { "ParentWorkflowStepId" });
            DropIndex("dbo.WorkflowTab", new[] { "ParentWorkflowStepId" });
            // WorkflowStep had four indexes, one per foreign key column, and each one is dropped
            // separately by its column name.
            DropIndex("dbo.WorkflowStep", new[] { "WorkflowStep_Id" });
            DropIndex("dbo.WorkflowStep", new[] { "Workflow_Id" });
            DropIndex("dbo.WorkflowStep", new[] { "ParentWorkflowStepId" });
            DropIndex("dbo.WorkflowStep", new[] { "ParentWorkflowId" });
            DropIndex("dbo.WorkflowRule", new[] { "FormMasterData_Id" });
            DropIndex("dbo.WorkflowRule", new[] { "ProjectSchemaId" });
            DropIndex("dbo.WorkflowButtonsCommand", new[] { "ParentWorkflowId" });
            DropIndex("dbo.WorkflowButtonsCommand", new[] { "WorkflowComponentId" });
            DropIndex("dbo.WorkflowButtonsCommand", new[] { "WorkflowAssignId" });
            DropIndex("dbo.WorkflowButtonsCommand", new[] { "WorkflowStepId" });
            DropIndex("dbo.WorkflowComponent", new[] { "WorkflowComponentId" });
            DropIndex("dbo.WorkflowComponent", new[] { "WorkflowStep_Id" });
            DropIndex("dbo.WorkflowAssignAttachment", new[] { "ParentWorkflowAssignId" });
            DropIndex("dbo.WorkflowAssign", new[] { "WorkflowStep_Id" });
            DropIndex("dbo.WorkflowAssign", new[] { "Workflow_Id" });
            DropIndex("dbo.WorkflowAssign", new[] { "StepRuleComponent_Id" });
            DropIndex("dbo.UserModuleGroup", new[] { "UserModuleId" });
            DropIndex("dbo.UserModule", new[] { "ParentUserModuleId" });
            DropIndex("dbo.StepRuleTab", new[] { "ParentStepRuleId" });
            DropIndex("dbo.StepRuleComponentSetting", new[] { "ParentStepRuleComponentId" });
            DropIndex("dbo.StepRuleComponent", new[] { "StepRuleComponent_Id" });
            DropIndex("dbo.StepRuleComponent", new[] { "StepRuleTab_Id" });
            DropIndex("dbo.StepRuleAttachment", new[] { "ParentStepRuleId" });
            // StepRule's three indexes match its three foreign key columns in Up.
            DropIndex("dbo.StepRule", new[] { "ProjectStateId" });
            DropIndex("dbo.StepRule", new[] { "ProjectSchemaId" });
            DropIndex("dbo.StepRule", new[] { "ParentWorkflowRuleId" });
            DropIndex("dbo.ProjectSchema", new[] { "ProjectId" });
            DropIndex("dbo.Personnel", new[] { "ParentPersonnelId" });
            DropIndex("dbo.MasterData", new[] { "MasterDataTypeId" });
            DropIndex("dbo.MasterData", new[] { "ParentMasterDataId" });
            DropIndex("dbo.Delegation", new[] { "DelegateUserId" });
            DropIndex("dbo.ConnectionWorkflow", new[] { "WorkflowStep_Id" });
            DropIndex("dbo.ConnectionWorkflow", new[] { "ParentWorkflowId" });
            DropIndex("dbo.ConnectionWorkflow", new[] { "ConnectionRuleId" });
            DropIndex("dbo.ConnectionRuleCondition", new[] { "ConnectionRuleCondition_Id" });
            DropIndex("dbo.ConnectionRuleCondition", new[] { "ParentConnectionRuleId" });
            // Last index drop, matching the index Up placed on
            // ConnectionRule.ParentWorkflowRuleId.
            DropIndex("dbo.ConnectionRule", new[] { "ParentWorkflowRuleId" });
            // Dropping a table discards its rows, so running Down on a populated database loses
            // all data held in these tables.
            DropTable("dbo.WorkflowStepAttachment");
            DropTable("dbo.WorkflowTab");
            // No foreign key still points at WorkflowStep, so it can drop before the tables that
            // once depended on it.
            DropTable("dbo.WorkflowStep");
            DropTable("dbo.WorkflowRule");
            DropTable("dbo.WorkflowComponentSetting");
            DropTable("dbo.WorkflowComponent");
            DropTable("dbo.WorkflowButtonsCommand");
            DropTable("dbo.WorkflowAssignAttachment");
            DropTable("dbo.WorkflowAssign");
            DropTable("dbo.WorkflowActionHistory");
            // Workflow drops here, after WorkflowStep, WorkflowAssign and the other tables that
            // referenced it are already gone.
            DropTable("dbo.Workflow");
            DropTable("dbo.Variable");
            DropTable("dbo.UserRole");
            DropTable("dbo.UserPersonnel");
            DropTable("dbo.UserModuleGroup");
            DropTable("dbo.UserModule");
            // User drops once Delegation's reference to it has been removed, even though the
            // Delegation table itself is dropped later.
            DropTable("dbo.User");
            DropTable("dbo.StepRuleTab");
            DropTable("dbo.StepRuleComponentSetting");
            DropTable("dbo.StepRuleComponent");
            DropTable("dbo.StepRuleAttachment");
            // StepRule drops after its tabs, attachments and components are gone. The order is not
            // required, because its incoming keys were removed earlier.
            DropTable("dbo.StepRule");
            DropTable("dbo.Role");
            // ProjectSchema drops before Project. The constraint between them is already gone, so
            // either order would work.
            DropTable("dbo.ProjectSchema");
            DropTable("dbo.Project");
            DropTable("dbo.Profile");
            DropTable("dbo.Personnel");
            // MasterData drops before MasterDataType, with its self-link and type link already
            // removed.
            DropTable("dbo.MasterData");
            DropTable("dbo.MasterDataType");
            DropTable("dbo.LoggedInUser");
            DropTable("dbo.Log");
            DropTable("dbo.FlagNotification");
            DropTable("dbo.Delegation");
            DropTable("dbo.ConnectionWorkflow");
            DropTable("dbo.ConnectionRuleCondition");
            // ConnectionRule is the last table removed. After this call, none of the tables that
            // Up created remain.
            DropTable("dbo.ConnectionRule");
        }
    }
}
