/*
 * Defines permission levels for operator roles. Modules have None, Read and Manage (0 to 2), while
 * clients, MPDs and commands each have two levels, with 0 as the off value.
 */
namespace Sytaro.LandeLin.Support.OperatorRolePermissionEnums
{
    public enum ModulePermissionOptions
    {
        None = 0,
        Read = 1,
        Manage = 2
    }

    public enum ClientPermissionOptions
    {
        Disable = 0,
        Enable = 1
    }    

    public enum MpdPermissionOptions
    {
        None = 0,
        Manage = 1
    }

    public enum CommandPermissionOptions
    {
        None = 0,
        Allow = 1
    }
}
