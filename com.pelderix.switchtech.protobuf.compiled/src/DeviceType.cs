using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>Represents the type of device</summary>
  public enum DeviceType {
    [pbr::OriginalName("DEVICE_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>This is the switch-controlling device; i.e. the reader.
    /// </summary>
    [pbr::OriginalName("DEVICE_TYPE_CORE")] Core = 1,
    /// <summary>
    /// ReaderAddOn is 10, the same number as PassiveDeviceType.ReaderAddOn, and the two must stay
    /// equal.
    /// </summary>
    [pbr::OriginalName("DEVICE_TYPE_READER_ADD_ON")] ReaderAddOn = 10,
    [pbr::OriginalName("DEVICE_TYPE_FOB")] Fob = 20,
  }

}
