using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The logs section: its list shows the server's events, and the search text narrows it to the matching ones.
    /// </summary>
    [Collection("Sections")]
    public class LogsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public LogsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsTheServersEvents_AndSearchNarrowsThem()
        {
            var details = "Logs section " + Guid.NewGuid().ToString("N");
            SectionsFixture.AsServer(() =>
            {
                SectionsFixture.Server<IAuditLogService>().CreateEvent(EventCodes.ACCESS, 0, "Front door", details);
                SectionsFixture.Server<IAuditLogService>().CreateEvent(EventCodes.ACCESS, 0, "Back door", "Logs section, another door");
                return 0;
            });
            var list = new ManageLogsViewModel(_fixture.Shell);

            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.AuditLogs.Count(x => x.SourceDetails?.Contains("Logs section") == true) >= 2, "the events are listed");

            list.SearchText = details;
            await Eventually.True(() => list.AuditLogs.Count == 1 && list.AuditLogs[0].SourceDetails.Contains(details), "only the matching event is listed");
        }

        [Fact]
        public async Task AdvancedSearch_LoadsASavedSearchWithItsRules()
        {
            var startsWith = new AdvancedFilter<AuditLogSearchableProperties, UsingRule, string> { SearchProperty = AuditLogSearchableProperties.SourceDetails, SelectedRule = UsingRule.StartsWith, SearchValue = "Logs section" };
            var after = new AdvancedFilter<AuditLogSearchableProperties, UsingRule, string> { SearchProperty = AuditLogSearchableProperties.EventDateTime, SelectedRule = UsingRule.GreaterThan, SearchValue = new DateTime(2025, 1, 1).ToShortDateString() };
            var saved = new AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>
            {
                SubFilterGroups = new List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>
                {
                    new AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> { Filters = new List<AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>> { startsWith, after } }
                }
            };
            var search = new AuditLogAdvancedSearchViewModel(_fixture.Shell);

            await search.LoadSelectedSavedAdvancedSearch.Execute(saved);

            Assert.Equal(UsingRule.StartsWith, startsWith.SelectedRule);
            Assert.Equal(UsingRule.GreaterThan, after.SelectedRule);
        }
    }
}
