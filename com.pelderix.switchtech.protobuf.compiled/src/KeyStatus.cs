using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>Represents the claim status of the key.
  /// A key cannot be claimed to multiple sites.
  /// </summary>
  public enum KeyStatus {
    /// <summary>
    /// An unset status reads as Unspecified, not Unclaimed. Claimed is 3 because InProgress keeps
    /// 2, even though InProgress is unused.
    /// </summary>
    [pbr::OriginalName("KEY_STATUS_UNSPECIFIED")] Unspecified = 0,
    /// <summary>This fob is not claimed by anyone</summary>
    [pbr::OriginalName("KEY_STATUS_UNCLAIMED")] Unclaimed = 1,
    /// <summary>Unused, reserved for future use</summary>
    [pbr::OriginalName("KEY_STATUS_IN_PROGRESS")] InProgress = 2,
    /// <summary>The key is claimed.
    /// </summary>
    [pbr::OriginalName("KEY_STATUS_CLAIMED")] Claimed = 3,
  }

}
