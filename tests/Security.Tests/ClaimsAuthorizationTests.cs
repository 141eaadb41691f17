using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Claims;
using Sytaro.Security;
using Xunit;

namespace Security.Tests
{
    public class ClaimsAuthorizationTests
    {
        private const string ResourceType = "http://application/claims/authorization/resource";
        private const string ActionType = "http://application/claims/authorization/action";

        private static ClaimsPrincipal Operator(params string[] claimTypes)
        {
            return new ClaimsPrincipal(new ClaimsIdentity(claimTypes.Select(x => new Claim(x, "active")), "test"));
        }

        private static bool Allows(ClaimsPrincipal principal, string resource, string action, string actionType = ActionType)
        {
            var context = new AuthorizationContext(principal,
                new Collection<Claim> { new Claim(ResourceType, resource) },
                new Collection<Claim> { new Claim(actionType, action) });
            return new SytaroClaimsAuthorizationManager().CheckAccess(context);
        }

        [Fact]
        public void ResourceActionClaimGrantsItsOwnActionOnly()
        {
            var principal = Operator(SytaroClaimTypes.ResourceActionClaimType("doors", "update"));

            Assert.True(Allows(principal, "doors", "update"));
            Assert.False(Allows(principal, "doors", "delete"));
            Assert.False(Allows(principal, "calendars", "update"));
        }

        [Fact]
        public void ModuleManageClaimGrantsReadCreateUpdateDeleteButNoOtherAction()
        {
            var principal = Operator(SytaroClaimTypes.ModuleActionClaimType("doors", "manage"));

            foreach (var action in new[] { "read", "create", "update", "delete" })
            {
                Assert.True(Allows(principal, "doors", action));
            }
            Assert.False(Allows(principal, "doors", "unlock"));
        }

        [Fact]
        public void ClientPrefixedClaimsOfRegisteredClientsGrantToo()
        {
            var principal = Operator(
                "client_" + SytaroClaimTypes.ModuleActionClaimType("users", "manage"),
                "client_" + SytaroClaimTypes.ResourceActionClaimType("doors", "unlock"));

            Assert.True(Allows(principal, "users", "update"));
            Assert.True(Allows(principal, "doors", "unlock"));
            Assert.False(Allows(principal, "doors", "lockdown"));
        }

        [Fact]
        public void EveryResourceOfTheRequestMustBeGranted()
        {
            var doorsManager = Operator(SytaroClaimTypes.ModuleActionClaimType("doors", "manage"));
            var context = new AuthorizationContext(doorsManager,
                new Collection<Claim> { new Claim(ResourceType, "doors"), new Claim(ResourceType, "operators") },
                new Collection<Claim> { new Claim(ActionType, "read") });

            Assert.False(new SytaroClaimsAuthorizationManager().CheckAccess(context));

            ((ClaimsIdentity)doorsManager.Identity).AddClaim(new Claim(SytaroClaimTypes.ModuleActionClaimType("operators", "manage"), "active"));
            Assert.True(new SytaroClaimsAuthorizationManager().CheckAccess(context));
        }

        [Fact]
        public void LocalPrincipalPassesAndOthersNeedAuthenticationAndTheActionClaimType()
        {
            Assert.True(Allows(new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal(), "operators", "delete"));

            var claim = SytaroClaimTypes.ResourceActionClaimType("doors", "read");
            var anonymous = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(claim, "active") }));
            Assert.False(Allows(anonymous, "doors", "read"));
            Assert.False(Allows(Operator(claim), "doors", "read", ClaimTypes.Name));
        }
    }
}
