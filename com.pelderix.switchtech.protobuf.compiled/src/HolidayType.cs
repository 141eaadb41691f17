/*
 * Declares sixteen holiday type codes, 0 through 15, each tagged through OriginalName with its
 * schema name so Google.Protobuf reflection and JSON formatting can map between member and name.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>The list of all possible holiday types we support.
  /// </summary>
  public enum HolidayType {
    /// <summary>
    /// Zero is the protobuf default, so an unset holiday type field reads as _0.
    /// </summary>
    [pbr::OriginalName("HOLIDAY_TYPE_0")] _0 = 0,
    [pbr::OriginalName("HOLIDAY_TYPE_1")] _1 = 1,
    [pbr::OriginalName("HOLIDAY_TYPE_2")] _2 = 2,
    [pbr::OriginalName("HOLIDAY_TYPE_3")] _3 = 3,
    [pbr::OriginalName("HOLIDAY_TYPE_4")] _4 = 4,
    [pbr::OriginalName("HOLIDAY_TYPE_5")] _5 = 5,
    [pbr::OriginalName("HOLIDAY_TYPE_6")] _6 = 6,
    [pbr::OriginalName("HOLIDAY_TYPE_7")] _7 = 7,
    [pbr::OriginalName("HOLIDAY_TYPE_8")] _8 = 8,
    [pbr::OriginalName("HOLIDAY_TYPE_9")] _9 = 9,
    [pbr::OriginalName("HOLIDAY_TYPE_10")] _10 = 10,
    [pbr::OriginalName("HOLIDAY_TYPE_11")] _11 = 11,
    [pbr::OriginalName("HOLIDAY_TYPE_12")] _12 = 12,
    [pbr::OriginalName("HOLIDAY_TYPE_13")] _13 = 13,
    [pbr::OriginalName("HOLIDAY_TYPE_14")] _14 = 14,
    /// <summary>
    /// A wire value above 15 stays an unnamed integer rather than being rejected.
    /// </summary>
    [pbr::OriginalName("HOLIDAY_TYPE_15")] _15 = 15,
  }

}
