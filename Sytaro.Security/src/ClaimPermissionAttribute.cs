using System;
using System.IdentityModel.Services;
using System.Security;
using System.Security.Permissions;

namespace Sytaro.Security
{
    /// <summary>
    /// Each use on a class or method creates its own ClaimPermission, so several may be stacked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class ClaimPermissionAttribute : CodeAccessSecurityAttribute
    {
        public string ResourceType { get; set; }
        public string Resource { get; set; }
        public string OperationType { get; set; }
        public string Operation { get; set; }

        /// <summary>
        /// These default type URIs must match the action type that
        /// SytaroClaimsAuthorizationManager checks. A different OperationType makes every check
        /// there fail.
        /// </summary>
        public ClaimPermissionAttribute (SecurityAction action) : base(action)
        {
            ResourceType = "http://application/claims/authorization/resource";
            OperationType = "http://application/claims/authorization/action";
        }

        public override IPermission CreatePermission ()
        {
            // Every permission is bound to SytaroConstants.MasterOrganizationGuid.
            return new ClaimPermission(ResourceType, Resource, OperationType, Operation, SytaroConstants.MasterOrganizationGuid);
        }
    }
}
