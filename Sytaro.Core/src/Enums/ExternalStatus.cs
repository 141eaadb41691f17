/*
 * Claim progress of an external item: Unspecified = 0, then Unclaimed, InProgress and Claimed.
 */
namespace Sytaro.Core.Enums
{
  public enum ExternalStatus
  {
    Unspecified = 0,
    Unclaimed = 1,
    InProgress = 2,
    Claimed = 3
  }
}
