using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>Represents the role the key plays relative to the device.</summary>
  public enum KeyRole {
    /// <summary>
    /// An unset role reads as Unspecified, which is neither User nor Admin. Checks for
    /// administrative rights should compare against Admin instead of merely excluding User.
    /// </summary>
    [pbr::OriginalName("KEY_ROLE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>Represents a KEY_ROLE_USER fob.
    /// These fobs are not allowed to perform certain administrative actions,
    /// such as overriding the current access mode or updating the time on
    /// active devices.
    /// </summary>
    [pbr::OriginalName("KEY_ROLE_USER")] User = 1,
    /// <summary>Represents an KEY_ROLE_ADMIN fob.
    /// These fobs are allowed to perform more administrative tasks,
    /// such as overriding the current access mode or updating the time on
    /// active devices.
    /// </summary>
    [pbr::OriginalName("KEY_ROLE_ADMIN")] Admin = 2,
  }

}
