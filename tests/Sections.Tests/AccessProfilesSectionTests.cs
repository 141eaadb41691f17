using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The access profiles section: a named profile is created, the profile dialog saves it, and removing a
    /// profile asks first.
    /// </summary>
    [Collection("Sections")]
    public class AccessProfilesSectionTests
    {
        private readonly SectionsFixture _fixture;

        public AccessProfilesSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesEditsAndRemovesAProfile()
        {
            var dialogs = new AnsweringDialogManager();
            var list = new ManageAccessProfilesViewModel(_fixture.Shell, dialogManager: dialogs);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));
            await list.LoadAccessProfiles.Execute();

            list.NewAccessProfileName = "Night staff";
            var created = (AccessProfile)(await list.AddAccessProfileCommand.Execute()).SavedObject;
            Assert.Contains(ServerProfiles(), x => x.AccessProfileId == created.AccessProfileId && x.Name == "Night staff");
            await Eventually.True(() => list.AccessProfiles.Any(x => x.AccessProfileId == created.AccessProfileId), "the new profile is listed");
            Assert.Null(list.NewAccessProfileName);

            var row = list.AccessProfiles.Single(x => x.AccessProfileId == created.AccessProfileId);
            dialogs.Answer = dialog =>
            {
                var editor = Assert.IsType<EditAccessProfileViewModel>(dialog);
                editor.AccessProfile.Name = "Night staff (weekends)";
                editor.OkCommand.Execute().Subscribe();
            };
            await list.EditAccessProfile.Execute(row);
            Assert.Contains(ServerProfiles(), x => x.AccessProfileId == created.AccessProfileId && x.Name == "Night staff (weekends)");

            row = list.AccessProfiles.Single(x => x.AccessProfileId == created.AccessProfileId);
            Assert.Equal(string.Empty, await list.RemoveAccessProfile.Execute(row));
            Assert.Contains(ServerProfiles(), x => x.AccessProfileId == created.AccessProfileId);

            answer = true;
            Assert.Equal("Night staff (weekends)", await list.RemoveAccessProfile.Execute(row));
            Assert.DoesNotContain(ServerProfiles(), x => x.AccessProfileId == created.AccessProfileId);
            await Eventually.True(() => list.AccessProfiles.All(x => x.AccessProfileId != created.AccessProfileId), "the removed profile leaves the list");
        }

        [Fact]
        public async Task List_CreatesNoProfileWithoutAName()
        {
            var list = new ManageAccessProfilesViewModel(_fixture.Shell);

            list.NewAccessProfileName = "  ";

            Assert.False(await list.AddAccessProfileCommand.CanExecute.FirstAsync());
        }

        private static Sytaro.Business.Entities.AccessProfile[] ServerProfiles()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IAccessProfileService>().GetAccessProfiles().ToArray());
        }
    }
}
