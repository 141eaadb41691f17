using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>The authoritative source for possible Policy types</summary>
  public enum PolicyType {
    /// <summary>
    /// Zero means unset, and the access-mode schedule is the only policy kind listed.
    /// </summary>
    [pbr::OriginalName("POLICY_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("POLICY_TYPE_ACCESS_MODE_SCHEDULE")] AccessModeSchedule = 1,
  }

}
