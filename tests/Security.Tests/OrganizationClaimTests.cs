using System;
using System.Linq;
using System.Security.Claims;
using Sytaro.Security;
using Xunit;

namespace Security.Tests
{
    public class OrganizationClaimTests
    {
        [Fact]
        public void ClaimMatchesOnlyWhenItHoldsEveryRequestedOrganization()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), other = Guid.NewGuid();
            var claim = new Claim(SytaroClaimTypes.ModuleActionClaimType("doors", "read"), "active");
            Assert.False(ClaimHelper.ContainsOrganizationGuids(claim, first));

            ClaimHelper.AddProperty_OrganizationGuids(claim, first);
            ClaimHelper.AddProperty_OrganizationGuids(claim, second, first);

            Assert.Equal(new[] { first, second }, ClaimHelper.GetOrganizationGuids(claim));
            Assert.True(ClaimHelper.ContainsOrganizationGuids(claim, second, first));
            Assert.False(ClaimHelper.ContainsOrganizationGuids(claim, first, other));
            Assert.False(ClaimHelper.ContainsOrganizationGuids(claim));
        }

        [Fact]
        public void ImpliedClaimsInheritTheOrganizationsOfTheGrantedClaim()
        {
            var organization = Guid.NewGuid();
            var granted = ClaimHelper.AddProperty_OrganizationGuids(
                new Claim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type, "active"), organization);

            var implied = SytaroClaimTypes.ClaimDependencies.GetDependantClaimsForOrganization(granted).ToList();

            Assert.Contains(implied, x => x.Type == SytaroClaimTypes.ResourceClaims.DoorsUnlock.Type);
            Assert.Contains(implied, x => x.Type == SytaroClaimTypes.ResourceClaims.DoorsRead.Type);
            Assert.All(implied, x => Assert.Equal(new[] { organization }, ClaimHelper.GetOrganizationGuids(x)));
            Assert.Empty(ClaimHelper.GetOrganizationGuids(SytaroClaimTypes.ResourceClaims.DoorsUnlock));
        }
    }
}
