using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using Npgsql;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;

namespace Managers.Tests
{
    /// <summary>
    /// The server's business layer brought up as the program does: a database of these tests
    /// (created anew: the identity tables and seed first, then the migrations and seed of the
    /// common model), the MEF container of MEFLoader over the Sytaro assemblies in the program
    /// folder, the audit log handler registered for the data events, and the local claims
    /// principal on the thread.
    /// </summary>
    public sealed class ManagersFixture
    {
        public ManagersFixture()
        {
            // The settings files (QuaviViaSettings.json, the password policy) of a run of their own.
            Environment.SetEnvironmentVariable("SYTARO_DATA", Path.Combine(Path.GetTempPath(), "managers-tests", Guid.NewGuid().ToString("N")));

            CreateDatabase();
            UseLocalPrincipal();

            ObjectBase.Container = MEFLoader.Init();
            new CommonModelContext().Dispose();

            var auditLogManager = ObjectBase.Container.GetExportedValue<AuditLogManager>();
            DataEventManagerController.RegisterDataEventManager<AuditLog>(new AuditLogEventHandler(auditLogManager));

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

        public Organization MasterOrganization { get; }

        public int LocationId { get; }

        public int CalendarId { get; }

        public int AlwaysScheduleId { get; }

        public int NeverScheduleId { get; }

        /// <summary>
        /// The principal the program runs its own work under (SytaroClaimsAuthorizationManager lets
        /// it do everything).
        /// </summary>
        public static void UseLocalPrincipal()
        {
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
        }

        /// <summary>
        /// An operator signed in through the identity server, as the claims authentication manager
        /// builds it: resource and module claims for the given resources and actions, each naming
        /// the organisations the operator may work in (the master organisation).
        /// </summary>
        public void UseOperatorPrincipal(string[] resources, params string[] actions)
        {
            UseOperatorPrincipal(MasterOrganization.OrganizationGuid, resources, actions);
        }

        /// <summary>As UseOperatorPrincipal, in the organisation given.</summary>
        public void UseOperatorPrincipal(Guid organizationGuid, string[] resources, params string[] actions)
        {
            var claims = new List<Claim> { new Claim(ClaimTypes.Name, "17") };
            foreach (var resource in resources)
            {
                foreach (var action in actions)
                {
                    // The resource claim the authorization manager asks for, and the module claim
                    // the managers read the operator's organisations from.
                    claims.Add(ClaimHelper.AddProperty_OrganizationGuids(
                        new Claim(SytaroClaimTypes.ResourceActionClaimType(resource, action), "active"),
                        organizationGuid));
                    claims.Add(ClaimHelper.AddProperty_OrganizationGuids(
                        new Claim(SytaroClaimTypes.ModuleActionClaimType(resource, action), "active"),
                        organizationGuid));
                }
            }
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer"));
        }

        /// <summary>A door in the master organisation, as the client fills in a new one.</summary>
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

        private static void CreateDatabase()
        {
            var connectionString = new NpgsqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["CommonModelContext"].ConnectionString);
            var database = connectionString.Database;
            connectionString.Database = "postgres";
            using (var connection = new NpgsqlConnection(connectionString.ConnectionString))
            using (var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            // The identity context makes the database with its tables and seed (master
            // organization, roles, Administrator); the common model then migrates into it.
            new SytaroIdentityDbContext().Dispose();
        }
    }

    [CollectionDefinition("Managers")]
    public class ManagersCollection : ICollectionFixture<ManagersFixture>
    {
    }
}
