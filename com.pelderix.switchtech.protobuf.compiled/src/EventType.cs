using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>The authoritative source for the possible Event types.</summary>
  public enum EventType {
    /// <summary>
    /// This value tells which kind of data the event carries: Device means a DeviceEvent, and the
    /// others mean key or device-data updates. Zero is what an unset field reads as, so it
    /// identifies no payload.
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>Indicates that the event data is a DeviceEvent
    /// This is the normal event response.</summary>
    [pbr::OriginalName("EVENT_TYPE_DEVICE")] Device = 1,
    /// <summary>Indicates that the device has had its key configuration updated.
    /// The key_id field is populated with the key_id of the key which initiated the change,
    /// and the key_ids array is populated with all other keys whose configurations were also
    /// affected by the change (not including the key_id key itself, even if it was affected).
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_KEY_UPDATE")] KeyUpdate = 2,
    /// <summary>Indicates that the event data is an update to an @link{ActiveDeviceData}
    /// object.
    /// This event will contain all elements needed for uploading to StraTUS.
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_ACTIVE_DEVICE_UPDATE")] ActiveDeviceUpdate = 3,
    /// <summary>Indicates that the event data is an update to an @link{PassiveDeviceData}
    /// object, such as changing its time zone or adding/removing holidays.
    /// This event will contain all elements needed for uploading to StraTUS.
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_PASSIVE_DEVICE_UPDATE")] PassiveDeviceUpdate = 4,
    /// <summary>Indicates that the event data is an update to an @link{AccessoryDeviceData}
    /// object.
    /// This event will contain all elements needed for uploading to StraTUS.
    /// </summary>
    [pbr::OriginalName("EVENT_TYPE_ACCESSORY_DEVICE_UPDATE")] AccessoryDeviceUpdate = 5,
  }

}
