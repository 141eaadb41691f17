/*
 * Defines the shared CommandStatus protobuf enum. Its numbers are wire values, and its
 * OriginalName strings carry the COMMAND_STATUS_ prefix that the C# member names drop.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.Shared {

  /// <summary>
  /// Pending is 0, so a status that was never set reads as Pending and not as a result. Ok (1) and
  /// Success (6) are different values, so a test for one alone does not match the other.
  /// </summary>
  public enum CommandStatus {
    [pbr::OriginalName("COMMAND_STATUS_PENDING")] Pending = 0,
    [pbr::OriginalName("COMMAND_STATUS_OK")] Ok = 1,
    [pbr::OriginalName("COMMAND_STATUS_KEY_ERROR")] KeyError = 2,
    [pbr::OriginalName("COMMAND_STATUS_TIME_ERROR")] TimeError = 3,
    [pbr::OriginalName("COMMAND_STATUS_ERROR")] Error = 4,
    [pbr::OriginalName("COMMAND_STATUS_INVALID_LOCK")] InvalidLock = 5,
    [pbr::OriginalName("COMMAND_STATUS_SUCCESS")] Success = 6,
    [pbr::OriginalName("COMMAND_STATUS_SYSTEM_ERROR")] SystemError = 7,
    [pbr::OriginalName("COMMAND_STATUS_INVALID_AUTHENTICATION")] InvalidAuthentication = 8,
    [pbr::OriginalName("COMMAND_STATUS_TIMESTAMP_TOO_OLD")] TimestampTooOld = 9,
    [pbr::OriginalName("COMMAND_STATUS_UNKNOWN_TRANSMISSION_CODE")] UnknownTransmissionCode = 10,
    [pbr::OriginalName("COMMAND_STATUS_BAD_TIME_STAMP")] BadTimeStamp = 11,
  }

}

#endregion Designer generated code
