using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Reflection;
using Sytaro.Business.Entities;
using Sytaro.Data.Contexts;
using Sytaro.Data.Migrations;
using Sytaro.Security;
using Xunit;

namespace Sytaro.Data.Tests
{
    [Collection("Database")]
    public class MigrationTests
    {
        private readonly DatabaseFixture _database;

        public MigrationTests(DatabaseFixture database)
        {
            _database = database;
        }

        [Fact]
        public void EmptyDatabaseIsMigratedToTheLatestMigrationAndHoldsTheModel()
        {
            Assert.True(CommonModelContext.Initialized);
            var migrator = new DbMigrator(new Configuration());
            int migrationCount = typeof(Configuration).Assembly.GetTypes().Count(t => typeof(DbMigration).IsAssignableFrom(t));
            Assert.Equal(migrationCount, migrator.GetDatabaseMigrations().Count());
            Assert.Empty(migrator.GetPendingMigrations());

            // Every column the model maps must be in the migrated tables.
            using (var context = new CommonModelContext())
            {
                foreach (var set in typeof(CommonModelContext).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
                {
                    var entityType = set.PropertyType.GetGenericArguments()[0];
                    context.Set(entityType).AsNoTracking().Load();
                }
            }
        }

        [Fact]
        public void SeedCreatesTheMasterOrganisationWithItsDefaults()
        {
            using (var context = new CommonModelContext())
            {
                var master = context.Organizations.Single(x => x.IsMaster);
                Assert.Equal(SytaroConstants.MasterOrganizationGuid, master.OrganizationGuid);
                Assert.Equal(0, master.Level);

                var schedules = context.TimeSchedules.Include(x => x.TimeIntervals).Where(x => x.IsDefault).ToList();
                Assert.Equal(2, schedules.Count);
                Assert.All(schedules, s => Assert.True(s.ShareWithChildrenOrgs && s.OrganizationId == master.OrganizationId));
                var always = schedules.Single(s => s.TimeIntervals.Single().Duration == 1440).TimeIntervals.Single();
                Assert.True(always.Sunday && always.Saturday && always.Holiday && always.SpecialDay2);
                var never = schedules.Single(s => s.TimeIntervals.Single().Duration == 0).TimeIntervals.Single();
                Assert.False(never.Monday || never.Holiday);

                Assert.Equal(master.OrganizationId, context.Calendars.Single(x => x.IsDefault).OrganizationId);
                Assert.Equal(master.OrganizationId, context.Locations.Single().OrganizationId);
                var doorGroup = context.DoorGroups.Single(x => x.IsDefault);
                Assert.True(doorGroup.AutoEnroll);
                Assert.False(context.MobileCredentialSettings.Single().IsEnabled);
                Assert.Equal(-1, context.MobileCredentialStatus.Single().AvailableCredentials);
                Assert.DoesNotContain(context.Organizations.ToList(), x => string.IsNullOrEmpty(x.ExternalId));
            }
        }

        [Fact]
        public void SeedingAgainAddsNoDefaultsAndMovesUnassignedRowsToTheMaster()
        {
            int userId;
            using (var context = new CommonModelContext())
            {
                var orphan = context.Users.Add(new User { UserName = "orphan" });
                context.SaveChanges();
                userId = orphan.UserId;
            }

            // Constructing the configuration seeds again, as every server start does.
            new Configuration();

            using (var context = new CommonModelContext())
            {
                var user = context.Users.Single(x => x.UserId == userId);
                Assert.Equal(_database.MasterOrganization.OrganizationId, user.OrganizationId);
                Assert.Equal(_database.MasterOrganization.OrganizationGuid, user.OrganizationGuid);
                Assert.False(string.IsNullOrEmpty(user.ExternalId));
                Assert.Single(context.Organizations.Where(x => x.IsMaster));
                Assert.Equal(2, context.TimeSchedules.Count(x => x.IsDefault));
                Assert.Single(context.DoorGroups.Where(x => x.IsDefault));
                Assert.Single(context.MobileCredentialSettings);
            }
        }
    }
}
