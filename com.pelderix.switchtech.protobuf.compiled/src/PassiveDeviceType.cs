using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>Represents a subset of the possible @link{com.pelderix.switchtech.protobuf.compiled.DeviceType}
  /// values which may occur on passive device records.
  /// If you are uncertain about the device type of a passive device record, check this enum.
  /// </summary>
  public enum PassiveDeviceType {
    [pbr::OriginalName("PASSIVE_DEVICE_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// Value 10 matches DeviceType.ReaderAddOn, so the number carries over between the two enums
    /// unchanged. Keep them aligned.
    /// </summary>
    [pbr::OriginalName("PASSIVE_DEVICE_TYPE_READER_ADD_ON")] ReaderAddOn = 10,
  }

}
