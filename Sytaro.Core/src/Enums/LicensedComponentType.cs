/*
 * Licensed component kinds; only Server = 1 exists, so 0 names no member.
 */
namespace Sytaro.Core.Enums
{
  public enum LicensedComponentType
  {
    Server = 1
  }
}
