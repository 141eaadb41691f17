#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace com.pelderix.switchtech.protobuf.compiled {

  #region Enums
  /// <summary>
  ///
  ///** Privilege Type *
  /// </summary>
  public enum PrivilegeType {
    /// <summary>
    ///** Site Access Privilege *
    /// </summary>
    [pbr::OriginalName("PRIVILEGE_TYPE_ACCESS")] Access = 0,
    /// <summary>
    ///** Site Role Privilege *
    /// </summary>
    [pbr::OriginalName("PRIVILEGE_TYPE_ROLE")] Role = 3,
  }

  /// <summary>
  ///** Result Source *
  /// </summary>
  public enum ResultSource {
    /// <summary>
    ///** The module that created the API result. *
    /// </summary>
    [pbr::OriginalName("RESULT_SOURCE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    ///** Authentication Server *
    /// </summary>
    [pbr::OriginalName("RESULT_SOURCE_AUTHENTICATION_SERVER")] AuthenticationServer = 1,
    /// <summary>
    ///** API Layer *
    /// </summary>
    [pbr::OriginalName("RESULT_SOURCE_API_LAYER")] ApiLayer = 2,
    /// <summary>
    ///** Internal *
    /// </summary>
    [pbr::OriginalName("RESULT_SOURCE_INTERNAL")] Internal = 3,
  }

  /// <summary>
  ///
  ///** Result Status Options *
  /// </summary>
  public enum ResultStatus {
    /// <summary>
    /// Default value. This result is unspcified.
    ///
    ///** Unspecitifed Result Type *
    /// </summary>
    [pbr::OriginalName("RESULT_STATUS_UNSPECITIFED")] Unspecitifed = 0,
    /// <summary>
    /// The operation on the resource that is expected to be successful succeeded
    /// without issues.
    ///
    ///** Success Result Type *
    /// </summary>
    [pbr::OriginalName("RESULT_STATUS_SUCCESS")] Success = 1,
    /// <summary>
    /// An unusual event or operation has occured. No error occured
    ///
    ///** Warning Result Type *
    /// </summary>
    [pbr::OriginalName("RESULT_STATUS_WARNING")] Warning = 2,
    /// <summary>
    /// An error occured during processing on the expected response.
    ///
    ///** An error has occured *
    /// </summary>
    [pbr::OriginalName("RESULT_STATUS_ERROR")] Error = 3,
    /// <summary>
    /// An unrecoverable error has occured.
    ///
    ///** Fatal Error *
    /// </summary>
    [pbr::OriginalName("RESULT_STATUS_FATAL")] Fatal = 4,
  }

  /// <summary>
  ///** Schedule Day *
  /// </summary>
  public enum ScheduleDay {
    /// <summary>
    /// Monday is 0 here, so these values do not line up with System.DayOfWeek, where Sunday is 0
    /// and Monday is 1. Casting directly between the two shifts every day by one; map them by name
    /// or offset instead.
    /// </summary>
    [pbr::OriginalName("SCHEDULE_DAY_MON")] Mon = 0,
    /// <summary>
    /// The wire carries only the number, so renumbering any day changes what already stored or sent
    /// schedules mean. The OriginalName strings are used only in the JSON and text forms.
    /// </summary>
    [pbr::OriginalName("SCHEDULE_DAY_TUES")] Tues = 1,
    [pbr::OriginalName("SCHEDULE_DAY_WED")] Wed = 2,
    [pbr::OriginalName("SCHEDULE_DAY_THUR")] Thur = 3,
    [pbr::OriginalName("SCHEDULE_DAY_FRI")] Fri = 4,
    [pbr::OriginalName("SCHEDULE_DAY_SAT")] Sat = 5,
    /// <summary>
    /// Sun = 6 is the upper bound. A number above it still parses into the enum field, so code that
    /// indexes a seven-slot array by this value should check the range first.
    /// </summary>
    [pbr::OriginalName("SCHEDULE_DAY_SUN")] Sun = 6,
  }

  /// <summary>
  ///
  ///** Background Mode *
  /// </summary>
  public enum SiteBackgroundMode {
    /// <summary>
    /// Default value. This is returned when a value cannot be determined.
    ///
    ///** Unspecified *
    /// </summary>
    [pbr::OriginalName("SITE_BACKGROUND_MODE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    /// Interior and Exterior site backgrounds are enabled
    ///
    ///** Both Interior and exterior background enabled *
    /// </summary>
    [pbr::OriginalName("SITE_BACKGROUND_MODE_ENABLED")] Enabled = 1,
    /// <summary>
    /// Exterior background is disabled. Interior background enabled.
    ///
    ///** Exterior background disabled *
    /// </summary>
    [pbr::OriginalName("SITE_BACKGROUND_MODE_EXTERIOR_DISABLED")] ExteriorDisabled = 2,
    /// <summary>
    /// Both interior and exterior background are disable.
    ///
    ///** Both interior and exterior bakcground are disabled. *
    /// </summary>
    [pbr::OriginalName("SITE_BACKGROUND_MODE_DISABLED")] Disabled = 3,
  }

  /// <summary>
  ///
  ///** Space Type *
  /// </summary>
  public enum SpaceType {
    /// <summary>
    ///** Unspecified *
    /// </summary>
    [pbr::OriginalName("SPACE_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>
    ///** Active Device *
    /// </summary>
    [pbr::OriginalName("SPACE_TYPE_ACTIVE_DEVICE")] ActiveDevice = 5,
    /// <summary>
    ///** Area *
    /// </summary>
    [pbr::OriginalName("SPACE_TYPE_AREA")] Area = 6,
  }

  #endregion

}
#endregion Designer generated code
