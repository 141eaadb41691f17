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
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support.NavigationEnums;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using ServerCredential = Sytaro.Business.Entities.Credential;
using ServerUser = Sytaro.Business.Entities.User;

namespace Sections.Tests
{
    /// <summary>
    /// The credentials section: its list shows the server's credentials; a user's credentials tab
    /// saves a new credential from its editor and removes one when confirmed; a saved search is
    /// removed.
    /// </summary>
    [Collection("Sections")]
    public class CredentialsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public CredentialsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsTheServersCredentials_AndTheUsersTabSavesAndRemovesOne()
        {
            var user = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserService>().UpdateUser(new ServerUser
            {
                FirstName = "Karin",
                LastName = "Ek",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var existing = SectionsFixture.AsServer(() => SectionsFixture.Server<ICredentialService>().UpdateCredential(new ServerCredential
            {
                UserId = user.UserId,
                Name = "Main badge",
                CredentialStatus = CredentialStatus.Active,
                ActivationDate = DateTime.UtcNow.AddDays(-1),
                ExpirationDate = DateTime.UtcNow.AddYears(1),
                RevalidationDate = DateTime.UtcNow,
            }));
            var list = (IManageCredentialsDynamicViewModel)Locator.Current.GetService<IRoutableViewModel>(NavigateSectionReference.Credentials.ToString());

            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.Credentials.Any(x => x.CredentialId == existing.CredentialId), "the server's credential is listed");

            var tab = new ManageUserCredentialsViewModel(_fixture.Shell, Locator.Current.GetService<IUserProvider>().GetUser(user.UserId));
            var answer = false;
            tab.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));
            await tab.NewCredentialCommand.Execute();
            tab.EditCredentialVM.Credential.Name = "Visitor card";
            await tab.EditCredentialVM.SaveCommand.Execute();
            var created = Assert.Single(ServerCredentials(user.UserId), x => x.Name == "Visitor card");
            await Eventually.True(() => tab.Credentials.Any(x => x.CredentialId == created.CredentialId), "the tab lists the saved credential");

            var row = tab.Credentials.Single(x => x.CredentialId == created.CredentialId);
            await tab.RemoveCredentialCommand.Execute(row);
            Assert.Contains(ServerCredentials(user.UserId), x => x.CredentialId == created.CredentialId);

            answer = true;
            await tab.RemoveCredentialCommand.Execute(row);
            Assert.DoesNotContain(ServerCredentials(user.UserId), x => x.CredentialId == created.CredentialId);
        }

        [Fact]
        public async Task SavedSearch_IsGoneFromTheSavedListOnceItsRemovalIsAwaited()
        {
            var credentials = Locator.Current.GetService<ICredentialProvider>();
            var search = new AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> { SavedFilterName = "Credentials to remove" };
            await credentials.SaveAdvancedCredentialFilterAsync(search);

            await credentials.RemoveSavedAdvancedUserFilter(search);

            Assert.DoesNotContain(await credentials.GetSavedAdvancedCredentialFiltersAsync(), x => x.SavedFilterName == search.SavedFilterName);
        }

        private static Sytaro.Business.Entities.CredentialDTO[] ServerCredentials(int userId)
        {
            return SectionsFixture.AsCaller(() => SectionsFixture.Server<ICredentialService>().GetUserCredentials(userId).ToArray());
        }
    }
}
