using System.Linq;
using System.Security.Claims;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Security;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class OperatorsAndRolesTests
    {
        private readonly ManagersFixture _fixture;

        public OperatorsAndRolesTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        [Fact]
        public void ARegisteredOperator_TakesARoleWithItsClaims()
        {
            var operators = ObjectBase.Container.GetExportedValue<OperatorManager>();

            var registered = operators.RegisterOperator(new Operator
            {
                UserName = "night.guard",
                Email = "night.guard@example.test",
                FirstName = "Night",
                LastName = "Guard"
            }, "Corr3ct-Horse-Battery!");

            Assert.NotNull(registered);
            Assert.True(operators.UsernameExists("night.guard"));
            Assert.Contains(operators.GetOperators(), x => x.OperatorUserId == registered.OperatorUserId);
            Assert.Contains(_fixture.MasterOrganization.OrganizationGuid, operators.GetAssignedOrganizationGuids(registered.OperatorUserId));

            var role = operators.UpdateOperatorRole(new OperatorRole { Name = "DoorWatchers", Description = "Watch the doors" });
            Assert.Contains(operators.GetOperatorRoles(), x => x.OperatorRoleId == role.OperatorRoleId && x.Name == "DoorWatchers");

            var claims = new[]
            {
                SytaroClaimTypes.ModuleClaims.DoorModuleRead,
                SytaroClaimTypes.ModuleClaims.UserModuleRead
            };
            operators.SaveRoleClaims(claims, role.OperatorRoleId);
            Assert.Equal(claims.Select(x => x.Type).OrderBy(x => x),
                operators.GetOperatorRoleClaimsForRole(role.OperatorRoleId).Select(x => x.Type).OrderBy(x => x));

            // Saving the claims again keeps those still given and drops the rest.
            operators.SaveRoleClaims(new[] { SytaroClaimTypes.ModuleClaims.DoorModuleRead }, role.OperatorRoleId);
            Assert.Equal(new[] { SytaroClaimTypes.ModuleClaims.DoorModuleRead.Type },
                operators.GetClaimsForRole("DoorWatchers").Select(x => x.Type));

            Assert.True(operators.AddRole(registered.OperatorUserId, "DoorWatchers").Succeeded);
            Assert.Contains("DoorWatchers", operators.GetOperatorsOperatorRoles(registered.OperatorUserId));
            Assert.True(operators.RemoveRole(registered.OperatorUserId, "DoorWatchers").Succeeded);
            Assert.DoesNotContain("DoorWatchers", operators.GetOperatorsOperatorRoles(registered.OperatorUserId));

            // The administrator role always holds every module claim.
            var adminClaims = operators.GetClaimsForRole("SytaroAdministrator").Select(x => x.Type).ToList();
            Assert.Contains(SytaroClaimTypes.ModuleClaims.UserModuleManage.Type, adminClaims);
        }

        [Fact]
        public void ASavedPasswordPolicy_HoldsForTheNextPasswordAtOnce()
        {
            var policies = new PasswordPolicyManager();
            var settings = policies.CurrentSettings.Clone();
            settings.MinimumLength = 12;
            try
            {
                Assert.True(policies.SaveSettings(settings));
                Assert.Contains("Password must be at least 12 characters",
                    new Sytaro.Security.Identity.SytaroPasswordValidator().ValidateAsync("Abcdef1!x").Result.Errors);
            }
            finally
            {
                policies.SaveSettings(new PasswordPolicySettings());
            }
        }
    }
}
