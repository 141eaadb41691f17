namespace Sytaro.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class MobileCredentialIntegration : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(MobileCredentialIntegration));
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202002141910203_MobileCredentialIntegration"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.MobileCredentialChanges",
                c => new
                    {
                        MobileCredentialChangeId = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        Description = c.String(),
                        ChangeType = c.Int(),
                    })
                .PrimaryKey(t => t.MobileCredentialChangeId)
                .ForeignKey("dbo.Users", t => t.UserId)
                .Index(t => t.UserId);
            
            CreateTable(
                "dbo.MobileCredentialReservations",
                c => new
                    {
                        MobileCredentialReservationId = c.Int(nullable: false, identity: true),
                        CryptoCredentialId = c.Long(nullable: false),
                        CredentialId = c.Int(),
                    })
                .PrimaryKey(t => t.MobileCredentialReservationId)
                .ForeignKey("dbo.Credentials", t => t.CredentialId)
                .Index(t => t.CryptoCredentialId, unique: true)
                .Index(t => t.CredentialId);
            
            CreateTable(
                "dbo.MobileCredentialSettings",
                c => new
                    {
                        MobileCredentialSettingsId = c.Int(nullable: false, identity: true),
                        IsEnabled = c.Boolean(nullable: false),
                        BluetoothLowEnergyId = c.String(),
                        BluetoothLowEnergyConnection = c.String(),
                        NextUpdateFingerprint = c.Binary(),
                        DevicePublicKey = c.String(),
                        InstallationId = c.Guid(),
                        EnableTrustEvent = c.Boolean(nullable: false),
                        TrustEvent = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.MobileCredentialSettingsId);
            
            CreateTable(
                "dbo.MobileCredentialStatus",
                c => new
                    {
                        MobileCredentialStatusId = c.Int(nullable: false, identity: true),
                        ValidationsConducted = c.Int(nullable: false),
                        PassingValidations = c.DateTime(),
                    })
                .PrimaryKey(t => t.MobileCredentialStatusId);
            
            AddColumn("dbo.Credentials", "EnableMobileCredential", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.MobileCredentialReservations", "CredentialId", "dbo.Credentials");
            DropForeignKey("dbo.MobileCredentialChanges", "UserId", "dbo.Users");
            DropIndex("dbo.MobileCredentialReservations", new[] { "CredentialId" });
            DropIndex("dbo.MobileCredentialReservations", new[] { "CryptoCredentialId" });
            DropIndex("dbo.MobileCredentialChanges", new[] { "UserId" });
            DropColumn("dbo.Credentials", "EnableMobileCredential");
            DropTable("dbo.MobileCredentialStatus");
            DropTable("dbo.MobileCredentialSettings");
            DropTable("dbo.MobileCredentialReservations");
            DropTable("dbo.MobileCredentialChanges");
        }
    }
}
