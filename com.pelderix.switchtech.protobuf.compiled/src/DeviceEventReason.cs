using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>The authoritative source for the possible DeviceEvent reason codes.</summary>
  public enum DeviceEventReason {
    /// <summary>
    /// Zero is the proto3 default, so a reason that was never set reads back as Unspecified. A
    /// reason number not listed here still arrives as its raw value cast to this enum, so switches
    /// need a default branch.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// The numbers travel between devices and server, and OriginalName is the text used in protobuf
    /// JSON. Renumbering or renaming a member breaks peers already using it.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_NO_PRIVILEGE")] NoPrivilege = 1,
    [pbr::OriginalName("DEVICE_EVENT_REASON_INVALID_COMMAND")] InvalidCommand = 2,
    [pbr::OriginalName("DEVICE_EVENT_REASON_INVALID_ARGUMENTS")] InvalidArguments = 3,
    [pbr::OriginalName("DEVICE_EVENT_REASON_MOTOR_FAILURE")] MotorFailure = 4,
    [pbr::OriginalName("DEVICE_EVENT_REASON_UNKNOWN_ERROR")] UnknownError = 5,
    /// <summary>---- Key status reasons ----</summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_KEY_INACTIVE")] KeyInactive = 8,
    /// <summary>
    /// Numbers within a group are not contiguous: KeyExpired is 9 but DeviceLocked is 12. Never
    /// compute one value by adding to another.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_KEY_EXPIRED")] KeyExpired = 9,
    [pbr::OriginalName("DEVICE_EVENT_REASON_OUTSIDE_SCHEDULE")] OutsideSchedule = 10,
    [pbr::OriginalName("DEVICE_EVENT_REASON_DEVICE_LOCKED")] DeviceLocked = 12,
    /// <summary>---- PIN code status reasons ----</summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_NO_PIN_PRESENTED")] NoPinPresented = 13,
    [pbr::OriginalName("DEVICE_EVENT_REASON_INCORRECT_PIN")] IncorrectPin = 14,
    [pbr::OriginalName("DEVICE_EVENT_REASON_TOO_MANY_PIN_ATTEMPTS")] TooManyPinAttempts = 15,
    [pbr::OriginalName("DEVICE_EVENT_REASON_NO_PIN_AVAILABLE")] NoPinAvailable = 16,
    [pbr::OriginalName("DEVICE_EVENT_REASON_USER_BLACKLISTED")] UserBlacklisted = 17,
    [pbr::OriginalName("DEVICE_EVENT_REASON_NO_PERIMETER_CHECK_IN")] NoPerimeterCheckIn = 18,
    /// <summary>---- Administrative codes ----</summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_INVALID_STATE")] InvalidState = 25,
    /// <summary>
    /// These fill the reason element of the failed administrative event types in DeviceEventType,
    /// such as ConfigureFailed or FirmwareUpdateFailed.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_ALREADY_CONFIGURED")] AlreadyConfigured = 26,
    [pbr::OriginalName("DEVICE_EVENT_REASON_OLD_CONFIGURATION")] OldConfiguration = 27,
    [pbr::OriginalName("DEVICE_EVENT_REASON_FIRMWARE_FILE_MISSING")] FirmwareFileMissing = 28,
    [pbr::OriginalName("DEVICE_EVENT_REASON_FIRMWARE_VERSION_INCOMPATIBLE")] FirmwareVersionIncompatible = 29,
    [pbr::OriginalName("DEVICE_EVENT_REASON_AUTO_CONFIGURATION_FAILURE")] AutoConfigurationFailure = 30,
    /// <summary>The firmware file the server attempted to send contains an OS version that does not match
    /// the firmware version currently on the device. The device expects this condition to be corrected
    /// before firmware upgrade will be attempted.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_FIRMWARE_OS_UPGRADE_REQUIRED")] FirmwareOsUpgradeRequired = 32,
    /// <summary>The firmware file the server attempted to send contains an OS version that is
    /// older than the firmware version currently on the device. Downgrading the device like
    /// this is not supported.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_FIRMWARE_OS_DOWNGRADE_PROHIBITED")] FirmwareOsDowngradeProhibited = 33,
    /// <summary>---- Power status reasons ----</summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_TIME_NOT_SET")] TimeNotSet = 51,
    /// <summary>
    /// The power group starts at 51 and the file group at 64, so a group's range cannot be taken
    /// from its first value.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_DEVICE_CHARGING")] DeviceCharging = 52,
    [pbr::OriginalName("DEVICE_EVENT_REASON_BATTERY_LOW")] BatteryLow = 53,
    [pbr::OriginalName("DEVICE_EVENT_REASON_BATTERY_MISSING")] BatteryMissing = 54,
    /// <summary>---- File status reasons ---</summary>
    [pbr::OriginalName("DEVICE_EVENT_REASON_INVALID_FILE")] InvalidFile = 64,
    [pbr::OriginalName("DEVICE_EVENT_REASON_FILE_READ_ERROR")] FileReadError = 65,
  }

}
