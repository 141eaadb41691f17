using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>The authoritative source for the possible DeviceEvent types.</summary>
  public enum DeviceEventType {
    /// <summary>--- Response codes for MOTOR_STATUS ---</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>Low battery response code for MOTOR_STATUS</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_BATTERY_LOW")] BatteryLow = 1,
    /// <summary>Battery failure response code for MOTOR_STATUS</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_BATTERY_FAILURE")] BatteryFailure = 2,
    /// <summary>Okay-state for battery for MOTOR_STATUS</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_BATTERY_OK")] BatteryOk = 3,
    /// <summary>Generic in-device error reported by MOTOR_STATUS</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_INTERNAL_ERROR")] InternalError = 5,
    /// <summary>Receiving side of our COMMUNICATION_ERROR</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_COMMUNICATION_ERROR")] CommunicationError = 7,
    /// <summary>Indicates that the motor to needed to be re-run after failing to change
    /// states and which direction was attempted to retry. Suppressed if the motor
    /// succeeds in completing the requested action.</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_MOTOR_RETRY")] MotorRetry = 8,
    /// <summary>Generic in-device error indicting the device has experienced a memory failure and must
    /// be factory reset in order to continue to operate. In this state the device provides
    /// no indication of lock state to the user and the device does not need to be removed from
    /// the door. A factory reset is all that is required to restore proper operation.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_MEMORY_FAILURE")] MemoryFailure = 9,
    /// <summary>Logged when movement is detected. This event is always logged in
    /// conjunction with an entry of some other type indicating how this movement
    /// was interpreted: i.e. access was granted or denied, or the device is
    /// undergoing an install process.</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_DEVICE_AWOKE_ENGAGED")] DeviceAwokeEngaged = 10,
    /// <summary>Response code for MOTOR_RESPONSE to VERIFY_LOCKED or VERIFY_UNLOCKED when
    /// we could not verify the motor had locked or unlocked the door.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_MOTOR_SENSOR_FAILURE")] MotorSensorFailure = 11,
    /// <summary>
    /// These are the entries DeviceAwokeEngaged is logged together with to say how the movement was
    /// read. They lie outside the administrative range starting at 48.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ACCESS_GRANTED")] AccessGranted = 32,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ACCESS_DENIED")] AccessDenied = 33,
    /// <summary>Events of these types are generated for all administrative commands:
    /// FACTORY_RESET, INITIALIZE, CONFIGURE, FIRMWARE_UPDATE,
    /// REBOOT, NTP_AVAILABLE, ACCESS_MODE_OVERRIDE, CLEAR_MODE_OVERRIDE,
    /// SET_SIGNAL_STRENGTH, SET_LED_INTENSITY.
    /// Reason codes are provided in the reason element indicating what the cause
    /// of the failure is.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_FACTORY_RESET")] FactoryReset = 48,
    /// <summary>
    /// Administrative results come in pairs, with success on the even number and failure on the
    /// next odd one. For example, FactoryReset is 48 and FactoryResetFailed is 49, and the pairs
    /// run up to AccessModeOverrideClearFailed at 63.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_FACTORY_RESET_FAILED")] FactoryResetFailed = 49,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_INITIALIZED")] Initialized = 50,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_INITIALIZE_FAILED")] InitializeFailed = 51,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_CONFIGURED")] Configured = 52,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_CONFIGURE_FAILED")] ConfigureFailed = 53,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_FIRMWARE_UPDATED")] FirmwareUpdated = 54,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_FIRMWARE_UPDATE_FAILED")] FirmwareUpdateFailed = 55,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_REBOOTED")] Rebooted = 56,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_REBOOT_FAILED")] RebootFailed = 57,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_TIME_UPDATED")] TimeUpdated = 58,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_TIME_UPDATE_FAILED")] TimeUpdateFailed = 59,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ACCESS_MODE_OVERRIDDEN")] AccessModeOverridden = 60,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ACCESS_MODE_OVERRIDE_FAILED")] AccessModeOverrideFailed = 61,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ACCESS_MODE_OVERRIDE_CLEARED")] AccessModeOverrideCleared = 62,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ACCESS_MODE_OVERRIDE_CLEAR_FAILED")] AccessModeOverrideClearFailed = 63,
    /// <summary>
    /// This breaks the pair pattern. ViewStatusFailed (64) and PullEventsFailed (65) have no
    /// success value, so no pairing logic may assume one exists.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_VIEW_STATUS_FAILED")] ViewStatusFailed = 64,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_PULL_EVENTS_FAILED")] PullEventsFailed = 65,
    /// <summary>A response by the device where the SIGNAL_STRENGTH value changed as a result of a
    /// SET_SIGNAL_STRENGTH command.</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_SET_SIGNAL_STRENGTH")] SetSignalStrength = 66,
    /// <summary>
    /// The success/failure pairing resumes here: SetSignalStrength is 66 and its failure is 67.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_SET_SIGNAL_STRENGTH_FAILED")] SetSignalStrengthFailed = 67,
    /// <summary>
    /// Install values are not a pair. InstallingEngaged is 68, InstallFailed is 69 and
    /// InstallingDisengaged is 70, so the odd value sits between two successes.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_INSTALLING_ENGAGED")] InstallingEngaged = 68,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_INSTALL_FAILED")] InstallFailed = 69,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_INSTALLING_DISENGAGED")] InstallingDisengaged = 70,
    /// <summary>A response by the device where the SENSOR_SCAN_DURATION value changed as a result of a
    /// SET_SCAN_DURATION command, or where the device is returning success or failure for a
    /// SENSOR_SCAN_DURATION operation.</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_SET_SCAN_DURATION")] SetScanDuration = 74,
    /// <summary>
    /// The pairing resumes at 74/75 after a gap. No values 71 to 73 appear in this list.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_SET_SCAN_DURATION_FAILED")] SetScanDurationFailed = 75,
    /// <summary>A response by the device where either the LED intensity value changed as a result of an
    /// SET_LED_INTENSITY command, or where the device is returning success or failure for an
    /// SET_LED_INTENSITY operation.</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_SET_LED_INTENSITY")] SetLedIntensity = 76,
    /// <summary>
    /// SetLedIntensity is 76 and its failure is 77.
    /// </summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_SET_LED_INTENSITY_FAILED")] SetLedIntensityFailed = 77,
    /// <summary>Key and lock events that the Switch Tech event import maps to audits.</summary>
    [pbr::OriginalName("DEVICE_EVENT_TYPE_KEY_AUTHORISED")] KeyAuthorised = 78,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_KEY_UNAUTHORISED")] KeyUnauthorised = 79,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_LEFT_OPEN")] LeftOpen = 80,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_MANUAL_LOCK")] ManualLock = 81,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_MANUAL_UNLOCK")] ManualUnlock = 82,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ROTATION_LOCK")] RotationLock = 83,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_ROTATION_UNLOCK")] RotationUnlock = 84,
    [pbr::OriginalName("DEVICE_EVENT_TYPE_LOCKING_FAIL")] LockingFail = 85,
  }

}
