/*
 * Kinds of external credential, with Unspecified = 0 as the default value.
 */
namespace Sytaro.Core.Enums
{
  public enum ExternalCredentialType
  {
    Unspecified = 0,
    Phone = 1,
    Fob = 2
  }
}
