/*
 * External system kinds, with Unspecified = 0 as the default value.
 */
namespace Sytaro.Core.Enums
{
  public enum ExternalSystemType
  {
    Unspecified = 0,
    SwitchTech = 1
  }
}
