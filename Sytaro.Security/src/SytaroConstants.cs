/*
 * Shared security constants: the administrator role name, which the authentication manager
 * compares case-insensitively, two fixed organization GUIDs, and OAuth/OIDC scope strings.
 */
using System;

namespace Sytaro.Security
{
    public static class SytaroConstants
    {
        // The name of the administrator role
        public const string AdminRole = "SytaroAdministrator";

        /// <summary>
        /// Static but not readonly, so any code may reassign it and later readers see the new
        /// value.
        /// </summary>
        public static Guid MasterOrganizationGuid = new Guid("18D48486-C7D2-4E92-BD4B-775D3E1CFDD3");

        public static readonly Guid AllOrganizationFilterGuid = Guid.Parse("11111111-1111-1111-1111-111111111111");

        /// <summary>
        /// Well-known scopes for OAuth/OIDC
        /// </summary>
        public static class Scopes
        {
            public const string AdminServices = "adminservices";
            /// <summary>
            /// These six scope names come from OpenID Connect and are matched by exact string.
            /// </summary>
            public const string OpenId = "openid";
            public const string Profile = "profile";
            public const string Email = "email";
            public const string Address = "address";
            public const string Phone = "phone";
            public const string OfflineAccess = "offline_access";
            public const string Roles = "roles";
        }
    }
}
