/*
 * Icon pack choices numbered from 1, so an unset value of 0 names no member.
 */
namespace Sytaro.Core.Enums
{
  public enum IconPackType
  {
    Modern = 1,
    Material = 2,
    FontAwesome = 3
  }
}
