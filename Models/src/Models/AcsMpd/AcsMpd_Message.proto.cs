#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

  /// <summary>
  /// In proto3 an unset enum field reads as its zero value, so a missing lock state shows as
  /// LsLocked, not LsUnknown. Values 101 to 103 sit apart from the lock states 0 to 3, so a range
  /// test such as state &lt;= LsLockDown leaves out the unknown, pending and error states.
  /// </summary>
  public enum MpdLockState {
    [pbr::OriginalName("LS_LOCKED")] LsLocked = 0,
    [pbr::OriginalName("LS_MOMENTARY_UNLOCK")] LsMomentaryUnlock = 1,
    [pbr::OriginalName("LS_UNLOCK")] LsUnlock = 2,
    [pbr::OriginalName("LS_LOCK_DOWN")] LsLockDown = 3,
    [pbr::OriginalName("LS_UNKNOWN")] LsUnknown = 101,
    [pbr::OriginalName("LS_PENDING")] LsPending = 102,
    [pbr::OriginalName("LS_ERROR")] LsError = 103,
  }

  /// <summary>
  /// An unset status reads as Other (0), not Active.
  /// </summary>
  public enum CredentialStatus {
    [pbr::OriginalName("OTHER")] Other = 0,
    [pbr::OriginalName("ACTIVE")] Active = 1,
    [pbr::OriginalName("RETURNED")] Returned = 2,
    [pbr::OriginalName("DAMAGED")] Damaged = 3,
    [pbr::OriginalName("LOST")] Lost = 4,
    [pbr::OriginalName("DEACTIVATED")] Deactivated = 5,
  }

  public enum PrivilegeType {
    [pbr::OriginalName("CREDENTIAL")] Credential = 0,
    [pbr::OriginalName("ACCESS_PROFILE")] AccessProfile = 1,
  }

  public enum PrivilegeItemType {
    [pbr::OriginalName("DOOR")] Door = 0,
    [pbr::OriginalName("DOOR_GROUP")] DoorGroup = 1,
  }

  /// <summary>
  /// GiDoor (0) and GiDoorGroup (1) match Door and DoorGroup in PrivilegeItemType by number, so a
  /// cast between the two enums keeps those meanings. Casting 2 or 3 gives a PrivilegeItemType
  /// value that has no named member.
  /// </summary>
  public enum GenericItemType {
    [pbr::OriginalName("GI_DOOR")] GiDoor = 0,
    [pbr::OriginalName("GI_DOOR_GROUP")] GiDoorGroup = 1,
    [pbr::OriginalName("GI_TIME_SCHEDULE")] GiTimeSchedule = 2,
    [pbr::OriginalName("GI_ACCESS_PROFILE")] GiAccessProfile = 3,
  }

  public enum ControllerState {
    [pbr::OriginalName("CS_UNKNOWN")] CsUnknown = 0,
    [pbr::OriginalName("CS_PENDING")] CsPending = 1,
    [pbr::OriginalName("CS_DISCONNECTED")] CsDisconnected = 2,
    [pbr::OriginalName("CS_CONNECTED")] CsConnected = 3,
  }

  public enum MediaFileType {
    [pbr::OriginalName("JPG")] Jpg = 0,
    [pbr::OriginalName("PNG")] Png = 1,
  }

  /// <summary>
  /// Success is 0, so a reply whose status field was never set reads as Success.
  /// </summary>
  public enum CardResponseStatus {
    [pbr::OriginalName("SUCCESS")] Success = 0,
    [pbr::OriginalName("CRYPTO_CREDENTIAL_ID_NOT_ASSIGNED")] CryptoCredentialIdNotAssigned = 1,
    [pbr::OriginalName("CARD_ALREADY_ASSIGNED")] CardAlreadyAssigned = 2,
    [pbr::OriginalName("CREDENTIAL_ALREADY_ASSIGNED")] CredentialAlreadyAssigned = 3,
  }

  /// <summary>
  /// LmsSendingCommand is 100, outside the 0 to 16 run, so a range test over that run misses it.
  /// LmsBleCanceled (11) and LmsCancelled (12) are separate numbers and do not compare equal.
  /// </summary>
  public enum LockMessageStatusEnum {
    [pbr::OriginalName("LMS_UNKNOWN")] LmsUnknown = 0,
    [pbr::OriginalName("LMS_DONE")] LmsDone = 1,
    [pbr::OriginalName("LMS_FAILURE_TRYAGAIN")] LmsFailureTryagain = 2,
    [pbr::OriginalName("LMS_FAILURE_STOP")] LmsFailureStop = 3,
    [pbr::OriginalName("LMS_FAILURE_INVALID_KEYS")] LmsFailureInvalidKeys = 4,
    [pbr::OriginalName("LMS_FAILURE_NOT_IN_RANGE")] LmsFailureNotInRange = 5,
    [pbr::OriginalName("LMS_BLE_INIT")] LmsBleInit = 6,
    [pbr::OriginalName("LMS_BLE_CONNECTED")] LmsBleConnected = 7,
    [pbr::OriginalName("LMS_BLE_MTU_NEGOTIATED")] LmsBleMtuNegotiated = 8,
    [pbr::OriginalName("LMS_BLE_AUTHENTICATED")] LmsBleAuthenticated = 9,
    [pbr::OriginalName("LMS_BLE_BUSY")] LmsBleBusy = 10,
    [pbr::OriginalName("LMS_BLE_CANCELED")] LmsBleCanceled = 11,
    [pbr::OriginalName("LMS_CANCELLED")] LmsCancelled = 12,
    [pbr::OriginalName("LMS_ERROR")] LmsError = 13,
    [pbr::OriginalName("LMS_SENT_PENDING")] LmsSentPending = 14,
    [pbr::OriginalName("LMS_SYNCHRONIZING")] LmsSynchronizing = 15,
    [pbr::OriginalName("LMS_BUSY")] LmsBusy = 16,
    [pbr::OriginalName("LMS_SENDING_COMMAND")] LmsSendingCommand = 100,
  }

  public enum RemoteDoorCommandAction {
    [pbr::OriginalName("QUICK_UNLOCK")] QuickUnlock = 0,
    [pbr::OriginalName("TOGGLE")] Toggle = 1,
    [pbr::OriginalName("LOCKDOWN")] Lockdown = 2,
    [pbr::OriginalName("CANCEL_LOCKDOWN")] CancelLockdown = 3,
    [pbr::OriginalName("GET_LOCK_INFO")] GetLockInfo = 4,
    [pbr::OriginalName("REMOTE_LOCK_CONFIGURE")] RemoteLockConfigure = 5,
    [pbr::OriginalName("RESET_READER_COMMUNICATIONS")] ResetReaderCommunications = 6,
    [pbr::OriginalName("BATCH_REMOTE_COMMANDS")] BatchRemoteCommands = 7,
  }

  /// <summary>
  /// The OriginalName strings keep the PascalCase member names, so JSON output shows the same text
  /// as the C# name, for example "EventCodeId".
  /// </summary>
  public enum FilterableField {
    [pbr::OriginalName("EventCodeId")] EventCodeId = 0,
    [pbr::OriginalName("EventCodeName")] EventCodeName = 1,
    [pbr::OriginalName("EventCodeNumber")] EventCodeNumber = 2,
    [pbr::OriginalName("EventDetailCode")] EventDetailCode = 3,
    [pbr::OriginalName("EventCodeTypeString")] EventCodeTypeString = 4,
    [pbr::OriginalName("EventDateTimeFromUnixMillis")] EventDateTimeFromUnixMillis = 5,
    [pbr::OriginalName("EventDateTimeToUnixMillis")] EventDateTimeToUnixMillis = 6,
    [pbr::OriginalName("EventSourceTypeString")] EventSourceTypeString = 7,
    [pbr::OriginalName("SourceCredentialId")] SourceCredentialId = 8,
    [pbr::OriginalName("SourceCredentialUserId")] SourceCredentialUserId = 9,
    [pbr::OriginalName("SourceUserDisplayName")] SourceUserDisplayName = 10,
    [pbr::OriginalName("SourceEntityId")] SourceEntityId = 11,
    [pbr::OriginalName("SourceEntityName")] SourceEntityName = 12,
    [pbr::OriginalName("CreatedDateTimeFromUnixMillis")] CreatedDateTimeFromUnixMillis = 13,
    [pbr::OriginalName("CreatedDateTimeToUnixMillis")] CreatedDateTimeToUnixMillis = 14,
  }

  /// <summary>
  /// With one member at 0, an unset sort field and an explicit EventDateTime read the same.
  /// </summary>
  public enum SortableField {
    [pbr::OriginalName("EventDateTime")] EventDateTime = 0,
  }

}
#endregion Designer generated code
