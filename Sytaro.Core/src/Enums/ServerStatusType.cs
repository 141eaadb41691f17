/*
 * Server startup phases with implicit values, INITIALIZING 0 through DB_MIGRATIONS 4, and
 * INITIALIZING as the default.
 */
namespace Sytaro.Core.Enums
{
  public enum ServerStatusType
  {
    INITIALIZING,
    INITIALIZING_FAILED,
    INITIALIZED,    
    CANCELLED,
    DB_MIGRATIONS
  }
}
