using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using Npgsql;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories;
using Xunit;

namespace Sytaro.Data.Tests
{
    /// <summary>
    /// Empties the test database, then brings it up the way the server does: the MEF container over
    /// the repositories, and a first CommonModelContext that migrates and seeds.
    /// </summary>
    public sealed class DatabaseFixture
    {
        public DatabaseFixture()
        {
            string connectionString = ConfigurationManager.ConnectionStrings["CommonModelContext"].ConnectionString;
            using (var connection = new NpgsqlConnection(connectionString))
            using (var command = new NpgsqlCommand("DROP SCHEMA IF EXISTS dbo CASCADE", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            var container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(DoorRepository).Assembly),
                new AssemblyCatalog(typeof(RemovableDataRepositoryFactory).Assembly)));
            // The server's configuration loader exports this setting; CredentialRepository imports it.
            container.ComposeExportedValue("SytaroConfigurationLoader.EnableEmergencyResponseMacro", false);
            ObjectBase.Container = container;
            new CommonModelContext().Dispose();

            DataRepositories = ObjectBase.Container.GetExportedValue<IDataRepositoryFactory>();
            RemovableRepositories = ObjectBase.Container.GetExportedValue<IRemovableDataRepositoryFactory>();
            using (var context = new CommonModelContext())
            {
                MasterOrganization = context.Organizations.Single(x => x.IsMaster);
                LocationId = context.Locations.First().LocationId;
                CalendarId = context.Calendars.First(x => x.IsDefault).CalendarId;
                var schedules = context.TimeSchedules.Include(x => x.TimeIntervals).Where(x => x.IsDefault).ToList();
                AlwaysScheduleId = schedules.Single(x => x.TimeIntervals.Any(i => i.Duration == 1440)).TimeScheduleId;
                NeverScheduleId = schedules.Single(x => x.TimeIntervals.Any(i => i.Duration == 0)).TimeScheduleId;
            }
        }

        public IDataRepositoryFactory DataRepositories { get; }

        public IRemovableDataRepositoryFactory RemovableRepositories { get; }

        public Organization MasterOrganization { get; }

        public int LocationId { get; }

        public int CalendarId { get; }

        public int AlwaysScheduleId { get; }

        public int NeverScheduleId { get; }

        /// <summary>A door in the master organisation, as DoorManager fills in a new one.</summary>
        public Door NewDoor(string name)
        {
            return new Door
            {
                Name = name,
                LocationId = LocationId,
                CalendarId = CalendarId,
                UnlockTimeScheduleId = NeverScheduleId,
                ToggleEnableTimeScheduleId = AlwaysScheduleId,
                CardOnlyTimeScheduleId = NeverScheduleId,
                OrganizationId = MasterOrganization.OrganizationId,
                OrganizationGuid = MasterOrganization.OrganizationGuid
            };
        }

        public User NewUser(string userName)
        {
            return new User
            {
                UserName = userName,
                FirstName = "First " + userName,
                LastName = "Last",
                Email = userName + "@example.test",
                OrganizationId = MasterOrganization.OrganizationId,
                OrganizationGuid = MasterOrganization.OrganizationGuid
            };
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
