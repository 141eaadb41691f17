/*
 * Roles for an external key, with Unspecified = 0 as the default value.
 */
namespace Sytaro.Core.Enums
{
  public enum ExternalKeyRole
  {
    Unspecified = 0,
    User = 1,
    Admin = 2
  }
}
