/*
 * Contract for running a caller-supplied permission predicate and reporting whether it passed.
 */
using System;

namespace Sytaro.LandeLin.Identity
{
    public interface IPermissionService
    {
        bool CheckPermission(Func<PrincipalModulePermissionHelper, bool> permissionCheck);
    }
}
