using System;
using System.Linq;
using System.Security;
using System.Security.Claims;
using System.Security.Permissions;
using System.Threading;
using Sytaro.Security;
using Xunit;

namespace Security.Tests
{
    public class ClaimPermissionTests
    {
        private static void AsOperator(Action action, params string[] claimTypes)
        {
            var previous = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(claimTypes.Select(x => new Claim(x, "active")), "test"));
            try
            {
                action();
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
            }
        }

        [Fact]
        public void CheckAccessDemandsTheClaimOfTheCurrentPrincipal()
        {
            var organization = Guid.NewGuid();
            AsOperator(() => ClaimPermission.CheckAccess("calendars", "create", organization),
                SytaroClaimTypes.ResourceActionClaimType("calendars", "create"));

            AsOperator(() => Assert.Throws<SecurityException>(() => ClaimPermission.CheckAccess("calendars", "create", organization)),
                SytaroClaimTypes.ResourceActionClaimType("calendars", "read"));
        }

        [Fact]
        public void StackedAttributesDemandEveryResourceAlsoAfterTheirXmlForm()
        {
            var credentials = new ClaimPermissionAttribute(SecurityAction.Demand) { Resource = "credentials", Operation = "read" };
            var doors = new ClaimPermissionAttribute(SecurityAction.Demand) { Resource = "doors", Operation = "read" };
            var joined = credentials.CreatePermission().Union(doors.CreatePermission());
            var restored = new ClaimPermission(null, null, null, null);
            restored.FromXml(joined.ToXml());

            foreach (var permission in new[] { joined, restored })
            {
                AsOperator(() => Assert.Throws<SecurityException>(() => permission.Demand()),
                    SytaroClaimTypes.ResourceActionClaimType("credentials", "read"));
                AsOperator(() => permission.Demand(),
                    SytaroClaimTypes.ResourceActionClaimType("credentials", "read"),
                    SytaroClaimTypes.ResourceActionClaimType("doors", "read"));
            }
        }
    }
}
