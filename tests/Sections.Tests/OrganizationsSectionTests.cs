using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Repositories.Interfaces;
using Xunit;
using ServerOrganization = Sytaro.Business.Entities.Organization;

namespace Sections.Tests
{
    /// <summary>
    /// The organizations section: its list shows the server's organizations, the editor saves one,
    /// removing one asks first, and the master organization is never removed.
    /// </summary>
    [Collection("Sections")]
    public class OrganizationsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public OrganizationsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_SavesAndRemovesAnOrganization()
        {
            var organization = SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>()
                .GetRepository<IOrganizationRepository>()
                .Add(new ServerOrganization { Name = "North campus", OrganizationGuid = Guid.NewGuid(), Level = 1, ParentId = _fixture.MasterOrganization.OrganizationId }));
            var list = new ManageOrganizationViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            await Eventually.True(() => ServerOrganizations().All(s => list.Organizations.Any(x => x.OrganizationGuid == s.OrganizationGuid)), "the server's organizations are listed");

            await list.EditOrganizationCommand.Execute(list.Organizations.Single(x => x.OrganizationGuid == organization.OrganizationGuid));
            var editor = Assert.IsType<EditOrganizationViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            var general = Assert.IsType<EditOrganizationGeneralViewModel>(editor.SelectedItem);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            general.Organization.Name = "North campus (labs)";
            await general.SaveCommand.Execute();
            Assert.Equal("North campus (labs)", ServerOrganizations().Single(x => x.OrganizationGuid == organization.OrganizationGuid).Name);

            var row = list.Organizations.Single(x => x.OrganizationGuid == organization.OrganizationGuid);
            Assert.Null(await list.RemoveOrganizationCommand.Execute(row));
            Assert.Contains(ServerOrganizations(), x => x.OrganizationGuid == organization.OrganizationGuid);

            answer = true;
            Assert.Equal("North campus (labs)", await list.RemoveOrganizationCommand.Execute(row));
            Assert.DoesNotContain(ServerOrganizations(), x => x.OrganizationGuid == organization.OrganizationGuid);
            await Eventually.True(() => list.Organizations.All(x => x.OrganizationGuid != organization.OrganizationGuid), "the removed organization leaves the list");
        }

        [Fact]
        public async Task List_NeverRemovesTheMasterOrganization()
        {
            var list = new ManageOrganizationViewModel(_fixture.Shell);
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(true));
            await list.RefreshCommand.Execute();
            var master = await WaitForMaster(list);

            Assert.Null(await list.RemoveOrganizationCommand.Execute(master));
            Assert.Contains(ServerOrganizations(), x => x.OrganizationGuid == master.OrganizationGuid);
        }

        [Fact]
        public async Task Editor_SavesNoOrganizationWithoutAName()
        {
            var list = new ManageOrganizationViewModel(_fixture.Shell);
            await list.NewOrganizationCommand.Execute();
            var general = Assert.IsType<EditOrganizationGeneralViewModel>(Assert.IsType<EditOrganizationViewModel>(_fixture.Shell.Router.NavigationStack.Last()).SelectedItem);

            general.Organization.Name = " ";

            Assert.False(await general.SaveCommand.CanExecute.FirstAsync());
        }

        private static async Task<Sytaro.Client.Entities.Organization> WaitForMaster(ManageOrganizationViewModel list)
        {
            await Eventually.True(() => list.Organizations.Any(x => x.IsMaster), "the master organization is listed");
            return list.Organizations.Single(x => x.IsMaster);
        }

        private static ServerOrganization[] ServerOrganizations()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IOrganizationService>().GetOrganizations().ToArray());
        }
    }
}
