/*
 * Sets up manual Entity Framework migrations for the identity database. Its constructor uses a
 * DbMigrator over itself to decide whether to apply pending migrations and create the master
 * organization.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using Sytaro.Security.Identity;

namespace Sytaro.Security.Identity.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<SytaroIdentityDbContext>
    {
        private readonly bool _pendingMigrations;
        private readonly bool _needsFirstInitialization;

        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            var migrator = new DbMigrator(this);

            _pendingMigrations = migrator.GetPendingMigrations().Any();
            // This is true only when migrations are pending and none has been applied, as in an
            // empty database. In that case neither branch below runs.
            _needsFirstInitialization = migrator.GetPendingMigrations().Any() && migrator.GetDatabaseMigrations().Count() == 0;


            if (_pendingMigrations && !_needsFirstInitialization)
            {
                // Migrations are applied before the master organization call, so that call runs
                // against the updated schema.
                migrator.Update();

                SytaroIdentityDbContext.CreateMasterOrganization(SytaroIdentityDbContext.Create());
            }
            else if (!_needsFirstInitialization)
            {
                //There are no pending mirations, just create the master if doesn't exist
                SytaroIdentityDbContext.CreateMasterOrganization(SytaroIdentityDbContext.Create());
            }
        }

        protected override void Seed(SytaroIdentityDbContext context)
        {
            base.Seed(context);
        }
    }
}
