using System;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// A test through the WIF claims classes (ClaimsAuthorizationManager, ClaimsAuthenticationManager,
    /// AuthorizationContext). Mono's System.IdentityModel lacks them, so there the test is skipped.
    /// </summary>
    public sealed class WifFactAttribute : FactAttribute
    {
        public WifFactAttribute()
        {
            var wif = Type.GetType("System.Security.Claims.ClaimsAuthorizationManager, System.IdentityModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            if (wif == null)
            {
                Skip = "This runtime's System.IdentityModel has no WIF claims managers (Mono).";
            }
        }
    }
}
