using System.ComponentModel.Composition;
using Sytaro.Communication.Logging;
using Sytaro.Data.Contexts;
using Sytaro.Data.Migrations;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// The data every installation starts with: the master organisation with its default time
    /// schedules, calendar, location and door group (records without an organisation are given to
    /// it), and an external id for every record. Running it again changes nothing that is already
    /// there.
    /// </summary>
    [Export(typeof(ISeedService))]
    public class SeedService : ISeedService, ILoggable
    {
        public void Run()
        {
            using (var context = new CommonModelContext())
            {
                var configuration = new Configuration();
                var masterOrganization = Configuration.CreateMasterOrganization(context, configuration);
                Configuration.EnsureAllEntitiesHaveExternalIds(context, configuration);
                this.Log(new LogEntry(LoggingEventType.Information, $"Seed data checked (master organization {masterOrganization.Name})."));
            }
        }
    }
}
