using System;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations.Model;
using System.Linq;

namespace Sytaro.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.AccessProfileDoorGroupPrivileges",
                c => new
                    {
                        AccessProfileDoorGroupPrivilegeId = c.Int(nullable: false, identity: true),
                        AccessProfileId = c.Int(nullable: false),
                        DoorGroupId = c.Int(nullable: false),
                        TimeScheduleId = c.Int(nullable: false),
                        EnableVisitScheduling = c.Boolean(nullable: false),
                        MorningIsFreeAccess = c.Boolean(nullable: false),
                        AfternoonIsFreeAccess = c.Boolean(nullable: false),
                        MorningRequiredToScan = c.Boolean(nullable: false),
                        AfternoonRequiredToScan = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AccessProfileDoorGroupPrivilegeId)
                .ForeignKey("dbo.AccessProfiles", t => t.AccessProfileId, cascadeDelete: true)
                .ForeignKey("dbo.DoorGroups", t => t.DoorGroupId, cascadeDelete: true)
                .ForeignKey("dbo.TimeSchedules", t => t.TimeScheduleId, cascadeDelete: true)
                .Index(t => t.AccessProfileId)
                .Index(t => t.DoorGroupId)
                .Index(t => t.TimeScheduleId);
            
            CreateTable(
                "dbo.AccessProfiles",
                c => new
                    {
                        AccessProfileId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.AccessProfileId);
            
            CreateTable(
                "dbo.Credentials",
                c => new
                    {
                        CredentialId = c.Int(nullable: false, identity: true),
                        StartDate = c.Binary(),
                        EndDate = c.Binary(),
                        Long = c.Decimal(nullable: false, precision: 20, scale: 0),
                        Code = c.String(),
                        Status = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                        EnableStartDate = c.DateTime(nullable: false),
                        EnableEndDate = c.DateTime(nullable: false),
                        UserId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CredentialId)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);
            
            CreateTable(
                "dbo.CredentialDoorGroupPrivileges",
                c => new
                    {
                        CredentialDoorGroupPrivilegeId = c.Int(nullable: false, identity: true),
                        CredentialId = c.Int(nullable: false),
                        DoorGroupId = c.Int(nullable: false),
                        TimeScheduleId = c.Int(nullable: false),
                        DoCatchAllOnly = c.Boolean(nullable: false),
                        MorningIsFreeAccess = c.Boolean(nullable: false),
                        AfternoonIsFreeAccess = c.Boolean(nullable: false),
                        MorningRequiredToScan = c.Boolean(nullable: false),
                        AfternoonRequiredToScan = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.CredentialDoorGroupPrivilegeId)
                .ForeignKey("dbo.Credentials", t => t.CredentialId, cascadeDelete: true)
                .ForeignKey("dbo.DoorGroups", t => t.DoorGroupId, cascadeDelete: true)
                .ForeignKey("dbo.TimeSchedules", t => t.TimeScheduleId, cascadeDelete: true)
                .Index(t => t.CredentialId)
                .Index(t => t.DoorGroupId)
                .Index(t => t.TimeScheduleId);
            
            CreateTable(
                "dbo.DoorGroups",
                c => new
                    {
                        DoorGroupId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Description = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DoorGroupId);
            
            CreateTable(
                "dbo.Doors",
                c => new
                    {
                        DoorId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                        Description = c.String(),
                        Level = c.Int(nullable: false),
                        InReaderType = c.String(),
                        InReaderEnabledFlag = c.String(),
                        InReaderProtocol = c.String(),
                        InReaderId = c.Int(nullable: false),
                        InReaderExitDoorState = c.Int(),
                        InReaderExitDoorTimeDelay = c.Int(),
                        InReaderExitDoorTimeAlarm = c.Int(),
                        InReaderForcedCardTypeEntry = c.Boolean(),
                        InReaderForcedCardTypeEntryTimeout = c.Int(nullable: false),
                        InReaderForcedCardTypeExit = c.Boolean(),
                        InReaderForcedCardTypeExitTimeout = c.Int(nullable: false),
                        CalendarId = c.Int(),
                        CardOnlyTimeScheduleId = c.Int(),
                        ControllerId = c.Int(nullable: false),
                        LocationId = c.Int(nullable: false),
                        ToggleEnableTimeScheduleId = c.Int(),
                        UnlockTimeScheduleId = c.Int(),
                    })
                .PrimaryKey(t => t.DoorId)
                .ForeignKey("dbo.Calendars", t => t.CalendarId, cascadeDelete: true)
                .ForeignKey("dbo.TimeSchedules", t => t.CardOnlyTimeScheduleId)
                .ForeignKey("dbo.Controllers", t => t.ControllerId)
                .ForeignKey("dbo.Locations", t => t.LocationId, cascadeDelete: true)
                .ForeignKey("dbo.TimeSchedules", t => t.ToggleEnableTimeScheduleId)
                .ForeignKey("dbo.TimeSchedules", t => t.UnlockTimeScheduleId)
                .Index(t => t.CalendarId)
                .Index(t => t.CardOnlyTimeScheduleId)
                .Index(t => t.ControllerId)
                .Index(t => t.LocationId)
                .Index(t => t.ToggleEnableTimeScheduleId)
                .Index(t => t.UnlockTimeScheduleId);
            
            CreateTable(
                "dbo.CredentialDoorPrivileges",
                c => new
                    {
                        CredentialDoorPrivilegeId = c.Int(nullable: false, identity: true),
                        CredentialId = c.Int(nullable: false),
                        DoorId = c.Int(nullable: false),
                        TimeScheduleId = c.Int(nullable: false),
                        EnableVisitScheduling = c.Boolean(nullable: false),
                        DoCatchAll = c.Boolean(nullable: false),
                        MorningIsFreeAccess = c.Boolean(nullable: false),
                        AfternoonIsFreeAccess = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.CredentialDoorPrivilegeId)
                .ForeignKey("dbo.Credentials", t => t.CredentialId, cascadeDelete: true)
                .ForeignKey("dbo.Doors", t => t.DoorId, cascadeDelete: true)
                .ForeignKey("dbo.TimeSchedules", t => t.TimeScheduleId, cascadeDelete: true)
                .Index(t => t.CredentialId)
                .Index(t => t.DoorId)
                .Index(t => t.TimeScheduleId);
            
            CreateTable(
                "dbo.TimeSchedules",
                c => new
                    {
                        TimeScheduleId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Description = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.TimeScheduleId);
            
            CreateTable(
                "dbo.TimeIntervals",
                c => new
                    {
                        TimeIntervalId = c.Int(nullable: false, identity: true),
                        IntervalType = c.Int(nullable: false),
                        StartDayIndex = c.Int(nullable: false),
                        EndDayIndex = c.Int(nullable: false),
                        StartAtSeconds = c.Int(nullable: false),
                        LastingSeconds = c.Int(nullable: false),
                        IsAllDayEvent = c.Boolean(nullable: false),
                        StartIsRelative = c.Boolean(nullable: false),
                        EndIsRelative = c.Boolean(nullable: false),
                        IgnoreDst = c.Boolean(nullable: false),
                        TimeScheduleId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.TimeIntervalId)
                .ForeignKey("dbo.TimeSchedules", t => t.TimeScheduleId, cascadeDelete: true)
                .Index(t => t.TimeScheduleId);
            
            CreateTable(
                "dbo.Calendars",
                c => new
                    {
                        CalendarId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Description = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.CalendarId);
            
            CreateTable(
                "dbo.CalendarEvents",
                c => new
                    {
                        CalendarEventId = c.Int(nullable: false, identity: true),
                        Date = c.Int(nullable: false),
                        Name = c.String(),
                        Description = c.String(),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                        Enable = c.Boolean(nullable: false),
                        CalendarId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CalendarEventId)
                .ForeignKey("dbo.Calendars", t => t.CalendarId, cascadeDelete: true)
                .Index(t => t.CalendarId);
            
            CreateTable(
                "dbo.Controllers",
                c => new
                    {
                        ControllerId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Enable = c.Boolean(nullable: false),
                        ComCode = c.String(nullable: false, maxLength: 16),
                        ComPacket = c.Binary(),
                        ComStatus = c.Boolean(nullable: false),
                        DeviceUID = c.Guid(nullable: false),
                        Version = c.String(),
                        HardwareVersion = c.Int(nullable: false),
                        SoftwareVersion = c.Int(nullable: false),
                        RequestDate = c.Int(nullable: false),
                        ResponseDate = c.Int(nullable: false),
                        PackageLength = c.Int(nullable: false),
                        IpAddress = c.String(),
                        PortNumber = c.Int(nullable: false),
                        Online = c.Boolean(nullable: false),
                        EnableUploadFirmware = c.Boolean(nullable: false),
                        EnableBypassFirmware = c.Boolean(nullable: false),
                        EnableBootloaderFirmware = c.Boolean(nullable: false),
                        ErrorCorrectionCounter = c.Int(nullable: false),
                        FrequencyScanDoorsTemperature = c.Int(nullable: false),
                        ReadersStatus = c.Binary(),
                        DoorsStatus = c.Binary(),
                        AuxiliariesStatus = c.Binary(),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ControllerId)
                .Index(t => t.ComCode, unique: true);
            
            CreateTable(
                "dbo.DoorExtendedProperties",
                c => new
                    {
                        DoorId = c.Int(nullable: false),
                        Key = c.String(),
                        ExtendValue = c.Int(),
                        LastModifyAt = c.DateTime(),
                        LastTemporaryValue = c.Byte(nullable: false),
                        LastValueAt = c.DateTime(),
                    })
                .PrimaryKey(t => t.DoorId)
                .ForeignKey("dbo.Doors", t => t.DoorId)
                .Index(t => t.DoorId);
            
            CreateTable(
                "dbo.DoorKeys",
                c => new
                    {
                        DoorKeyId = c.Int(nullable: false, identity: true),
                        DoorId = c.Int(nullable: false),
                        KeyType = c.Int(nullable: false),
                        ReservedKey = c.Binary(),
                        Generation = c.Int(nullable: false),
                        LastModifyAt = c.DateTime(nullable: false),
                        LastValueAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DoorKeyId)
                .ForeignKey("dbo.Doors", t => t.DoorId, cascadeDelete: true)
                .Index(t => t.DoorId);
            
            CreateTable(
                "dbo.Locations",
                c => new
                    {
                        LocationId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Name = c.String(),
                        Description = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        Address = c.String(),
                        City = c.String(),
                        State = c.String(),
                        Country = c.String(),
                        PostalCode = c.String(),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                        TimeZoneId = c.String(),
                    })
                .PrimaryKey(t => t.LocationId);
            
            CreateTable(
                "dbo.Users",
                c => new
                    {
                        UserId = c.Int(nullable: false, identity: true),
                        Type = c.String(),
                        Number = c.String(),
                        Comment = c.String(),
                        Name = c.String(),
                        Email = c.String(),
                        Enabled = c.Boolean(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                        Language = c.String(),
                        MustChangePassword = c.Boolean(nullable: false),
                        PasswordProtectionEnabled = c.Boolean(nullable: false),
                        VisitorTypeId = c.Int(),
                        PortraitId = c.Int(),
                        VisitorCompany_VisitorCompanyId = c.Int(),
                        Blacklist_BlacklistId = c.Int(),
                    })
                .PrimaryKey(t => t.UserId)
                .ForeignKey("dbo.Media", t => t.PortraitId)
                .ForeignKey("dbo.Blacklists", t => t.Blacklist_BlacklistId)
                .Index(t => t.PortraitId)
                .Index(t => t.Blacklist_BlacklistId);
            
            CreateTable(
                "dbo.Media",
                c => new
                    {
                        MediaId = c.Int(nullable: false, identity: true),
                        Data = c.Binary(),
                        ByteSize = c.Int(nullable: false),
                        ContentType = c.Int(nullable: false),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.MediaId);
            
            CreateTable(
                "dbo.AccessProfileDoorPrivileges",
                c => new
                    {
                        AccessProfileDoorPrivilegeId = c.Int(nullable: false, identity: true),
                        AccessProfileId = c.Int(nullable: false),
                        DoorId = c.Int(nullable: false),
                        TimeScheduleId = c.Int(nullable: false),
                        EnableVisitScheduling = c.Boolean(nullable: false),
                        MorningIsFreeAccess = c.Boolean(nullable: false),
                        AfternoonIsFreeAccess = c.Boolean(nullable: false),
                        MorningRequiredToScan = c.Boolean(nullable: false),
                        AfternoonRequiredToScan = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AccessProfileDoorPrivilegeId)
                .ForeignKey("dbo.AccessProfiles", t => t.AccessProfileId, cascadeDelete: true)
                .ForeignKey("dbo.Doors", t => t.DoorId, cascadeDelete: true)
                .ForeignKey("dbo.TimeSchedules", t => t.TimeScheduleId, cascadeDelete: true)
                .Index(t => t.AccessProfileId)
                .Index(t => t.DoorId)
                .Index(t => t.TimeScheduleId);
            
            CreateTable(
                "dbo.AuditLogs",
                c => new
                    {
                        AuditLogId = c.Int(nullable: false, identity: true),
                        OnUtc = c.DateTime(nullable: false),
                        StatusCode = c.Int(),
                        CommunicationId = c.Int(),
                        CommunicationName = c.String(),
                        UserId = c.Int(),
                        UserName = c.String(),
                        UserType = c.String(),
                        LocationId = c.Int(),
                        LocationName = c.String(),
                        LocationTimeZoneId = c.String(),
                        CredentialId = c.Int(nullable: false),
                        DoorId = c.Int(nullable: false),
                        OperatorId = c.Int(),
                        OperatorName = c.String(),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.AuditLogId);
            
            CreateTable(
                "dbo.Blacklists",
                c => new
                    {
                        BlacklistId = c.Int(nullable: false, identity: true),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.BlacklistId);
            
            CreateTable(
                "dbo.ControllerFirmwares",
                c => new
                    {
                        ControllerFirmwareId = c.Int(nullable: false, identity: true),
                        RawVersion = c.Int(nullable: false),
                        HardwareVersion = c.Int(nullable: false),
                        BuildVersion = c.Int(nullable: false),
                        MediaId = c.Int(nullable: false),
                        Version = c.String(maxLength: 100),
                        NewVersion = c.String(),
                        Release = c.String(),
                        Flags = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ControllerFirmwareId)
                .ForeignKey("dbo.Media", t => t.MediaId)
                .Index(t => t.RawVersion, unique: true)
                .Index(t => t.MediaId);
            
            CreateTable(
                "dbo.DoorUpdateInfoCaches",
                c => new
                    {
                        DoorUpdateInfoCacheId = c.Int(nullable: false),
                        State = c.Int(nullable: false),
                        Timeout = c.Boolean(nullable: false),
                        ResetAt = c.DateTime(nullable: false),
                        IsChanged = c.Boolean(nullable: false),
                        Key = c.Binary(),
                        FirmwareVersion = c.String(),
                        CreatedOnUtc = c.DateTime(nullable: false),
                        ModifiedOnUtc = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.DoorUpdateInfoCacheId)
                .ForeignKey("dbo.Doors", t => t.DoorUpdateInfoCacheId)
                .Index(t => t.DoorUpdateInfoCacheId);
            
            CreateTable(
                "dbo.HotSpotReaders",
                c => new
                    {
                        HotSpotReaderId = c.Int(nullable: false, identity: true),
                        Code = c.String(),
                        Type = c.Int(nullable: false),
                        InReaderIndex = c.Int(nullable: false),
                        LastModifyAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.HotSpotReaderId);
            
            CreateTable(
                "dbo.OperatorMPDs",
                c => new
                    {
                        OperatorMPDId = c.Int(nullable: false, identity: true),
                        ComCode = c.Guid(nullable: false),
                        Name = c.String(),
                        RawPublicKey = c.Binary(nullable: false, maxLength: 16),
                        IsProduction = c.Boolean(nullable: false),
                        CreatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.OperatorMPDId)
                .Index(t => t.ComCode, unique: true);
            
            CreateTable(
                "dbo.WrittenPrivileges",
                c => new
                    {
                        WrittenPrivilegeId = c.Int(nullable: false, identity: true),
                        Type = c.Int(nullable: false),
                        RefId = c.Int(nullable: false),
                        LastRefId = c.Int(nullable: false),
                        AccessProfileId = c.Int(nullable: false),
                        Date = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.WrittenPrivilegeId);
            
            CreateTable(
                "dbo.CredentialAccessProfiles",
                c => new
                    {
                        Credential_CredentialId = c.Int(nullable: false),
                        AccessProfile_AccessProfileId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Credential_CredentialId, t.AccessProfile_AccessProfileId })
                .ForeignKey("dbo.Credentials", t => t.Credential_CredentialId, cascadeDelete: true)
                .ForeignKey("dbo.AccessProfiles", t => t.AccessProfile_AccessProfileId, cascadeDelete: true)
                .Index(t => t.Credential_CredentialId)
                .Index(t => t.AccessProfile_AccessProfileId);
            
            CreateTable(
                "dbo.DoorDoorGroups",
                c => new
                    {
                        Door_DoorId = c.Int(nullable: false),
                        DoorGroup_DoorGroupId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Door_DoorId, t.DoorGroup_DoorGroupId })
                .ForeignKey("dbo.Doors", t => t.Door_DoorId, cascadeDelete: true)
                .ForeignKey("dbo.DoorGroups", t => t.DoorGroup_DoorGroupId, cascadeDelete: true)
                .Index(t => t.Door_DoorId)
                .Index(t => t.DoorGroup_DoorGroupId);
            
        }
    }
}
