using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The operators section: its list shows the server's operators, the operator editor registers
    /// one with a password and a role, and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class OperatorsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public OperatorsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_RegistersAndRemovesAnOperator()
        {
            var list = new ManageOperatorsViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            await Eventually.True(() => ServerOperators().All(s => list.Operators.Any(x => x.OperatorUserId == s.OperatorUserId)), "the server's operators are listed");
            Assert.Contains(list.Operators, x => x.UserName == SectionsFixture.OperatorName);

            var general = await NewOperator("nightguard", "Night", "Guard");
            await Eventually.True(() => general.SelectedRole != null, "the roles are offered");
            var role = general.SelectedRole.Value;
            await general.RegisterCommand.Execute();

            var created = ServerOperators().Single(x => x.UserName == "nightguard");
            Assert.Contains(role, SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorService>().GetOperatorsOperatorRoles(created.OperatorUserId)));
            Assert.IsType<ManageOperatorsViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            await Eventually.True(() => list.Operators.Any(x => x.OperatorUserId == created.OperatorUserId), "the new operator is listed");

            var row = list.Operators.Single(x => x.OperatorUserId == created.OperatorUserId);
            Assert.Equal(string.Empty, await list.RemoveOperatorCommand.Execute(row));
            Assert.Contains(ServerOperators(), x => x.OperatorUserId == created.OperatorUserId);

            answer = true;
            Assert.Equal("nightguard", await list.RemoveOperatorCommand.Execute(row));
            Assert.DoesNotContain(ServerOperators(), x => x.OperatorUserId == created.OperatorUserId);
        }

        [Fact]
        public async Task Editor_RegistersNoOperatorWithoutALastName()
        {
            var general = await NewOperator("daycleaner", "Day", " ");

            Assert.False(await general.RegisterCommand.CanExecute.FirstAsync());
        }

        private async Task<EditOperatorGeneralViewModel> NewOperator(string userName, string firstName, string lastName)
        {
            var list = new ManageOperatorsViewModel(_fixture.Shell);
            await list.NewOperatorCommand.Execute();
            var editor = Assert.IsType<EditOperatorViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            var general = Assert.IsType<EditOperatorGeneralViewModel>(editor.SelectedItem);
            general.Operator.UserName = userName;
            general.Operator.FirstName = firstName;
            general.Operator.LastName = lastName;
            general.Operator.Email = userName + "@example.org";
            general.SetPasswordVM.NewPassword = "Kq7#vPz!2mWx9";
            general.SetPasswordVM.VerifyPassword = "Kq7#vPz!2mWx9";
            return general;
        }

        private static Sytaro.Business.Entities.Operator[] ServerOperators()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorService>().GetOperators().ToArray());
        }
    }
}
