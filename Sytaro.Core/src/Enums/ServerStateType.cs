/*
 * Server reachability states: UKNOWN 0 as the default, then ONLINE 1 and OFFLINE 2.
 */
namespace Sytaro.Core.Enums
{
  public enum ServerStateType
  {
    UKNOWN = 0,
    ONLINE,
    OFFLINE
  }
}
