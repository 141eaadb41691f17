using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Data.Contexts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using ServerCredential = Sytaro.Business.Entities.Credential;
using ServerUser = Sytaro.Business.Entities.User;

namespace Sections.Tests
{
    /// <summary>
    /// The users section: its list shows the server's users, removing one asks first, a user with a
    /// card in use is kept, and a saved search is removed. (The user editor's General tab holds a WPF
    /// image, which does not load here.)
    /// </summary>
    [Collection("Sections")]
    public class UsersSectionTests
    {
        private readonly SectionsFixture _fixture;

        public UsersSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsTheServersUsers_AndRemovesOneWhenConfirmed()
        {
            var existing = AddUser("Berg");
            var list = new ManageUsersDynamicViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.Users.Any(x => x.UserId == existing.UserId), "the server's user is listed");

            var row = list.Users.Single(x => x.UserId == existing.UserId);
            Assert.Equal(string.Empty, await list.RemoveUserCommand.Execute(row));
            Assert.Contains(ServerUsers(), x => x.UserId == existing.UserId);

            answer = true;
            Assert.Equal("First Berg", await list.RemoveUserCommand.Execute(row));
            Assert.DoesNotContain(ServerUsers(), x => x.UserId == existing.UserId);
            await Eventually.True(() => list.Users.All(x => x.UserId != existing.UserId), "the removed user leaves the list");
        }

        [Fact]
        public async Task Remove_KeepsAUserWhoseCardIsInUse()
        {
            var user = AddUser("Carded");
            using (var context = new CommonModelContext())
            {
                context.Credentials.Add(new ServerCredential
                {
                    UserId = user.UserId,
                    Name = "Badge",
                    CryptoCredentialId = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 },
                    CredentialStatus = CredentialStatus.Active,
                    ActivationDate = DateTime.UtcNow.AddDays(-1),
                    ExpirationDate = DateTime.UtcNow.AddYears(1),
                    RevalidationDate = DateTime.UtcNow,
                });
                context.SaveChanges();
            }
            var list = new ManageUsersDynamicViewModel(_fixture.Shell);
            string denied = null;
            list.DenyRemove.RegisterHandler(interaction => { denied = interaction.Input; interaction.SetOutput(true); });
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(true));
            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.Users.Any(x => x.UserId == user.UserId), "the user is listed");

            Assert.Equal(string.Empty, await list.RemoveUserCommand.Execute(list.Users.Single(x => x.UserId == user.UserId)));

            Assert.Equal("First Carded", denied);
            Assert.Contains(ServerUsers(), x => x.UserId == user.UserId);
        }

        [Fact]
        public async Task SavedSearch_IsGoneFromTheSavedListOnceItsRemovalIsAwaited()
        {
            var users = Locator.Current.GetService<IUserProvider>();
            var search = new AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> { SavedFilterName = "Users to remove" };
            await users.SaveAdvancedUserFilterAsync(search);

            await users.RemoveSavedAdvancedUserFilter(search);

            Assert.DoesNotContain(await users.GetSavedAdvancedUserFiltersAsync(), x => x.SavedFilterName == search.SavedFilterName);
        }

        [Fact]
        public async Task AccessAuditNode_ShowsAFailedGraphLoadInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            // The audited credential has been removed since the audit was listed.
            var node = new ViewUserAccessAuditNodeViewModel(_fixture.Shell, new Sytaro.Client.Entities.User { FirstName = "Ann", LastName = "Smith" }, new Sytaro.Client.Entities.DoorAccessAuditDTO { DoorName = "Front door", CredentialId = int.MaxValue });

            var error = await Assert.ThrowsAnyAsync<Exception>(async () => await node.GetCredentialGraph.Execute());

            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == error.Message, "the failure is shown in the status line");
        }

        [Fact]
        public async Task LogsTab_LetsGoOfTheSharedLogsWhenClosed()
        {
            var added = AddUser("Lind");
            var user = new User { UserId = added.UserId, FirstName = added.FirstName, LastName = added.LastName };
            var closed = new ViewUserLogsViewModel(_fixture.Shell, user);
            await closed.LoadTopUserSpecificAudits.IsExecuting.Where(x => !x).FirstAsync();
            (closed as IDisposable)?.Dispose();
            // An access by the user's card, as a lock reports it.
            var log = SectionsFixture.AsServer(() => SectionsFixture.Server<Sytaro.Core.Contracts.IDataRepositoryFactory>()
                .GetRepository<Sytaro.Repositories.Interfaces.IAuditLogRepository>()
                .Add(new Sytaro.Business.Entities.AuditLog
                {
                    EventDateTime = DateTime.UtcNow,
                    EventSourceType = EventSourceType.LockAudit,
                    EventCodeType = EventCodeType.VALID_ACCESS,
                    SourceCredentialUserId = added.UserId,
                    OrganizationId = _fixture.MasterOrganization.OrganizationId,
                    OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
                }));

            var open = new ViewUserLogsViewModel(_fixture.Shell, user);

            await Eventually.True(() => open.AuditLogs.Any(x => x.AuditLogId == log.AuditLogId), "the open tab lists the user's log");
            Assert.DoesNotContain(closed.AuditLogs, x => x.AuditLogId == log.AuditLogId);
        }

        private ServerUser AddUser(string lastName)
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IUserService>().UpdateUser(new ServerUser
            {
                FirstName = "First",
                LastName = lastName,
                UserName = lastName.ToLowerInvariant(),
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
        }

        private static ServerUser[] ServerUsers()
        {
            return SectionsFixture.AsCaller(() => SectionsFixture.Server<IUserService>().GetAllUsers());
        }
    }
}
