using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;

namespace Security.Tests
{
    public class ClaimsAuthenticationTests
    {
        private class RoleClaims : IRoleClaimsProvider
        {
            public Dictionary<string, List<Claim>> ByRole = new Dictionary<string, List<Claim>>();
            public Dictionary<int, List<Guid>> Assigned = new Dictionary<int, List<Guid>>();
            public List<Guid> All = new List<Guid>();

            public IEnumerable<Claim> GetClaimsForRole(string role) => ByRole.TryGetValue(role, out var claims) ? claims : new List<Claim>();
            public IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorUserId) => Assigned[operatorUserId];
            public List<Guid> GetAllOrganizationGuids() => All;
            public IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId) => throw new NotSupportedException();
            public IList<string> GetOperatorsOperatorRoles(int operatorUserId) => throw new NotSupportedException();
            public List<Guid> GetParentAndDecendentsGuids(Guid parentGuid) => throw new NotSupportedException();
        }

        private static ClaimsPrincipal SignedIn(string name, params string[] roles)
        {
            var claims = new List<Claim> { new Claim(ClaimTypes.Name, name) };
            claims.AddRange(roles.Select(x => new Claim(ClaimTypes.Role, x)));
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "AccessToken"));
        }

        private static Claim Find(ClaimsPrincipal principal, Claim template)
        {
            return principal.Claims.Single(x => x.Type == template.Type);
        }

        [Fact]
        public void OperatorRoleClaimsAndTheirDependantsCarryTheOperatorsOrganizations()
        {
            var organization = Guid.NewGuid();
            var provider = new RoleClaims();
            provider.ByRole["Doorkeepers"] = new List<Claim> { new Claim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type, "active") };
            provider.Assigned[7] = new List<Guid> { organization };

            var principal = new SytaroClaimsAuthenticationManager(provider).Authenticate("", SignedIn("7", "Doorkeepers"));

            Assert.True(ClaimHelper.ContainsOrganizationGuids(Find(principal, SytaroClaimTypes.ModuleClaims.DoorModuleManage), organization));
            Assert.True(ClaimHelper.ContainsOrganizationGuids(Find(principal, SytaroClaimTypes.ResourceClaims.DoorsUnlock), organization));
            Assert.False(principal.HasClaim(SytaroClaimTypes.ModuleClaims.ControllerModuleManage.Type));

            var previous = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = principal;
            try
            {
                ClaimPermission.CheckAccess("doors", "unlock", organization);
                Assert.Throws<System.Security.SecurityException>(() => ClaimPermission.CheckAccess("controllers", "update", organization));
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
            }
        }

        [Fact]
        public void AdministratorsGetEveryModuleCommandAndMpdClaimForEveryOrganization()
        {
            var organizations = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };
            var provider = new RoleClaims { All = organizations };

            var principal = new SytaroClaimsAuthenticationManager(provider).Authenticate("", SignedIn("3", SytaroConstants.AdminRole));

            foreach (var template in SytaroClaimTypes.ModuleClaims.AllModuleManageClaims
                .Concat(SytaroClaimTypes.CommandActionClaims.AllCommandActionClaims)
                .Concat(SytaroClaimTypes.MpdClaims.AllMpdClaims)
                .Concat(new[] { SytaroClaimTypes.ResourceClaims.OperatorsChangePassword }))
            {
                Assert.True(ClaimHelper.ContainsOrganizationGuids(Find(principal, template), organizations.ToArray()), template.Type);
            }
        }

        [Fact]
        public void TheAccountNamedAdministratorWithoutTheAdminRoleIsNotMadeAdministrator()
        {
            var provider = new RoleClaims { All = new List<Guid> { Guid.NewGuid() } };

            var principal = new SytaroClaimsAuthenticationManager(provider).Authenticate("", SignedIn("Administrator"));

            Assert.False(principal.IsSytaroAdministrator());
            Assert.False(principal.HasClaim(SytaroClaimTypes.ModuleClaims.SystemAdministratorManage.Type));
        }
    }
}
