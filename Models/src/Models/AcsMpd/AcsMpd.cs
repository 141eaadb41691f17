#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

#region Messages
/// <summary>
/// Command to do a factory reset on the lock currently initiating pairing mode
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class PushLockFactoryResetCommand : pb::IMessage<PushLockFactoryResetCommand>
    , pb::IBufferMessage
{
  /// <summary>
  /// One parser is shared per type, and its factory creates a fresh message for each parse.
  /// </summary>
  private static readonly pb::MessageParser<PushLockFactoryResetCommand> _parser = new pb::MessageParser<PushLockFactoryResetCommand>(() => new PushLockFactoryResetCommand());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<PushLockFactoryResetCommand> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // The index is this message's position among the top-level messages of the file descriptor. It
    // must match the declaration order in the schema.
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[69]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PushLockFactoryResetCommand() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PushLockFactoryResetCommand(PushLockFactoryResetCommand other) : this() {
    bluetoothAddress_ = other.bluetoothAddress_;
    messageUuid_ = other.messageUuid_;
    // Unknown fields are cloned so the copy keeps data this schema does not recognise.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PushLockFactoryResetCommand Clone() {
    return new PushLockFactoryResetCommand(this);
  }

  /// <summary>Field number for the "bluetooth_address" field.</summary>
  public const int BluetoothAddressFieldNumber = 1;
  private string bluetoothAddress_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string BluetoothAddress {
    get { return bluetoothAddress_; }
    set {
      // Null is rejected with an ArgumentNullException. Assign the empty string to clear the
      // field.
      bluetoothAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "message_uuid" field.</summary>
  public const int MessageUuidFieldNumber = 2;
  private pb::ByteString messageUuid_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString MessageUuid {
    get { return messageUuid_; }
    set {
      // Null is rejected. ByteString.Empty is the cleared value and is not sent.
      messageUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // A null or an object of another type yields null from the cast, and so false.
    return Equals(other as PushLockFactoryResetCommand);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(PushLockFactoryResetCommand other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (BluetoothAddress != other.BluetoothAddress) return false;
    if (MessageUuid != other.MessageUuid) return false;
    // Unknown fields take part in equality. Two messages with identical known fields but different
    // unrecognised data compare unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Default-valued fields are skipped so that a default and a never-set field hash alike, which
    // keeps the hash consistent with Equals.
    int hash = 1;
    if (BluetoothAddress.Length != 0) hash ^= BluetoothAddress.GetHashCode();
    if (MessageUuid.Length != 0) hash ^= MessageUuid.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tag 10 is field 1 with wire type 2 (1 << 3 | 2), and tag 18 is field 2, also
    // length-delimited. The empty string and empty bytes are the defaults and are omitted, so an
    // empty BluetoothAddress never reaches the wire.
    if (BluetoothAddress.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(BluetoothAddress);
    }
    if (MessageUuid.Length != 0) {
      output.WriteRawTag(18);
      output.WriteBytes(MessageUuid);
    }
    // Unknown fields are written after the known ones, so data from a newer schema survives a
    // parse-and-resend round trip.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Each test here must mirror the matching one in InternalWriteTo, or a parent's length prefix
    // will not match the bytes written. Every field number is below 16, so each tag fits in one
    // byte, hence the leading 1. A 17-character ASCII BluetoothAddress adds 1 + (1 + 17) = 19
    // bytes.
    int size = 0;
    if (BluetoothAddress.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(BluetoothAddress);
    }
    if (MessageUuid.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(MessageUuid);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(PushLockFactoryResetCommand other) {
    if (other == null) {
      return;
    }
    if (other.BluetoothAddress.Length != 0) {
      BluetoothAddress = other.BluetoothAddress;
    }
    if (other.MessageUuid.Length != 0) {
      MessageUuid = other.MessageUuid;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Reads until the stream ends, merging into the current values rather than resetting them.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. Parsing into an existing
    // instance keeps fields absent from the input, so parse into a new object for a clean result.
    // If a scalar field appears more than once, the last value wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag not matched below is kept in _unknownFields rather than dropped. This includes
          // a known field number arriving with an unexpected wire type, since the wire type is
          // part of the tag.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          BluetoothAddress = input.ReadString();
          break;
        }
        case 18: {
          MessageUuid = input.ReadBytes();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Response to our factory reset command
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class PushLockFactoryResetResponse : pb::IMessage<PushLockFactoryResetResponse>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<PushLockFactoryResetResponse> _parser = new pb::MessageParser<PushLockFactoryResetResponse>(() => new PushLockFactoryResetResponse());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<PushLockFactoryResetResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[70]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PushLockFactoryResetResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PushLockFactoryResetResponse(PushLockFactoryResetResponse other) : this() {
    lockFactoryResetStatus_ = other.lockFactoryResetStatus_;
    // Nested messages are cloned so the copy can be changed without altering the source.
    // ByteString and string values are immutable and can be shared.
    lockUpdateInfo_ = other.lockUpdateInfo_ != null ? other.lockUpdateInfo_.Clone() : null;
    lockInfo_ = other.lockInfo_ != null ? other.lockInfo_.Clone() : null;
    messageUuid_ = other.messageUuid_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public PushLockFactoryResetResponse Clone() {
    return new PushLockFactoryResetResponse(this);
  }

  /// <summary>Field number for the "lock_factory_reset_status" field.</summary>
  public const int LockFactoryResetStatusFieldNumber = 1;
  /// <summary>
  /// The default is Success, the zero value. A freshly built response reports success until the
  /// status is set. A reply that omits field 1 on the wire also parses as Success.
  /// </summary>
  private global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus lockFactoryResetStatus_ = global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus LockFactoryResetStatus {
    get { return lockFactoryResetStatus_; }
    set {
      lockFactoryResetStatus_ = value;
    }
  }

  /// <summary>Field number for the "lock_update_info" field.</summary>
  public const int LockUpdateInfoFieldNumber = 2;
  private global::Models.AcsMpd.LockUpdateInfo lockUpdateInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsMpd.LockUpdateInfo LockUpdateInfo {
    get { return lockUpdateInfo_; }
    set {
      // Unlike the scalar fields, null is accepted here and means the field is absent from the
      // wire.
      lockUpdateInfo_ = value;
    }
  }

  /// <summary>Field number for the "lock_info" field.</summary>
  public const int LockInfoFieldNumber = 3;
  private global::Models.AcsMpd.Lock lockInfo_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsMpd.Lock LockInfo {
    get { return lockInfo_; }
    set {
      lockInfo_ = value;
    }
  }

  /// <summary>Field number for the "message_uuid" field.</summary>
  public const int MessageUuidFieldNumber = 4;
  private pb::ByteString messageUuid_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString MessageUuid {
    get { return messageUuid_; }
    set {
      messageUuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as PushLockFactoryResetResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(PushLockFactoryResetResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (LockFactoryResetStatus != other.LockFactoryResetStatus) return false;
    // object.Equals treats two nulls as equal and a null against a set message as unequal. An
    // empty but present nested message therefore differs from an absent one, and it is also
    // serialised.
    if (!object.Equals(LockUpdateInfo, other.LockUpdateInfo)) return false;
    if (!object.Equals(LockInfo, other.LockInfo)) return false;
    if (MessageUuid != other.MessageUuid) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (LockFactoryResetStatus != global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success) hash ^= LockFactoryResetStatus.GetHashCode();
    if (lockUpdateInfo_ != null) hash ^= LockUpdateInfo.GetHashCode();
    if (lockInfo_ != null) hash ^= LockInfo.GetHashCode();
    if (MessageUuid.Length != 0) hash ^= MessageUuid.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Success is never written because it is the zero value, so a receiver cannot tell an explicit
    // Success from a missing status. Any other status costs two bytes here; FailedNotAuthorized,
    // for example, is tag 8 followed by varint 2.
    if (LockFactoryResetStatus != global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success) {
      output.WriteRawTag(8);
      output.WriteEnum((int) LockFactoryResetStatus);
    }
    if (lockUpdateInfo_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(LockUpdateInfo);
    }
    if (lockInfo_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(LockInfo);
    }
    if (MessageUuid.Length != 0) {
      output.WriteRawTag(34);
      output.WriteBytes(MessageUuid);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (LockFactoryResetStatus != global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) LockFactoryResetStatus);
    }
    // ComputeMessageSize already includes the nested message's length prefix, so the added 1
    // covers only tag 18.
    if (lockUpdateInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LockUpdateInfo);
    }
    if (lockInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LockInfo);
    }
    if (MessageUuid.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(MessageUuid);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(PushLockFactoryResetResponse other) {
    if (other == null) {
      return;
    }
    // Only a non-default status is copied. Merging can therefore never reset an existing failure
    // status back to Success.
    if (other.LockFactoryResetStatus != global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success) {
      LockFactoryResetStatus = other.LockFactoryResetStatus;
    }
    // Nested messages are merged field by field into any existing instance rather than replaced.
    // To replace one outright, assign the property directly.
    if (other.lockUpdateInfo_ != null) {
      if (lockUpdateInfo_ == null) {
        LockUpdateInfo = new global::Models.AcsMpd.LockUpdateInfo();
      }
      LockUpdateInfo.MergeFrom(other.LockUpdateInfo);
    }
    if (other.lockInfo_ != null) {
      if (lockInfo_ == null) {
        LockInfo = new global::Models.AcsMpd.Lock();
      }
      LockInfo.MergeFrom(other.LockInfo);
    }
    if (other.MessageUuid.Length != 0) {
      MessageUuid = other.MessageUuid;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // The raw integer is cast without a range check. A value outside 0 to 3 is stored as an
          // undefined LockFactoryResetStatus rather than rejected, so code that switches on it
          // needs a default branch.
          LockFactoryResetStatus = (global::Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus) input.ReadEnum();
          break;
        }
        case 18: {
          // A repeated field 2 in the input is merged into the instance already read, not
          // substituted for it, as protobuf does for embedded messages.
          if (lockUpdateInfo_ == null) {
            LockUpdateInfo = new global::Models.AcsMpd.LockUpdateInfo();
          }
          input.ReadMessage(LockUpdateInfo);
          break;
        }
        case 26: {
          if (lockInfo_ == null) {
            LockInfo = new global::Models.AcsMpd.Lock();
          }
          input.ReadMessage(LockInfo);
          break;
        }
        case 34: {
          MessageUuid = input.ReadBytes();
          break;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the PushLockFactoryResetResponse message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static class Types {
    public enum LockFactoryResetStatus {
      /// <summary>
      /// Factory reset success
      /// </summary>
      [pbr::OriginalName("SUCCESS")] Success = 0,
      /// <summary>
      /// Platform denied request because of a system error or any other reasons the lock deemed appropriate.
      /// </summary>
      [pbr::OriginalName("FAILED_SYSTEM")] FailedSystem = 1,
      /// <summary>
      /// Lock denied the request because they deemed the card unauthorized.
      /// </summary>
      [pbr::OriginalName("FAILED_NOT_AUTHORIZED")] FailedNotAuthorized = 2,
      /// <summary>
      /// At the time of the request, the lock had already been factory reset by another subject
      /// </summary>
      [pbr::OriginalName("SUCCESS_ALREADY_PROCESSED")] SuccessAlreadyProcessed = 3,
    }

  }
  #endregion

}

/// <summary>
/// Carries a credential id, a crypto id credential id, user and privilege files as raw bytes, and a
/// flag to clear audits. Zero, empty and false mean "not set" and are never serialised.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class MPDCardUpdates : pb::IMessage<MPDCardUpdates>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<MPDCardUpdates> _parser = new pb::MessageParser<MPDCardUpdates>(() => new MPDCardUpdates());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<MPDCardUpdates> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[71]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MPDCardUpdates() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MPDCardUpdates(MPDCardUpdates other) : this() {
    credentialId_ = other.credentialId_;
    cryptoIdCredentialId_ = other.cryptoIdCredentialId_;
    userFile_ = other.userFile_;
    privilegeFile_ = other.privilegeFile_;
    clearAudits_ = other.clearAudits_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MPDCardUpdates Clone() {
    return new MPDCardUpdates(this);
  }

  /// <summary>Field number for the "credential_id" field.</summary>
  public const int CredentialIdFieldNumber = 1;
  /// <summary>
  /// Zero is the unset value and is not written, so a credential id of 0 cannot be told apart from
  /// no credential id.
  /// </summary>
  private int credentialId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CredentialId {
    get { return credentialId_; }
    set {
      credentialId_ = value;
    }
  }

  /// <summary>Field number for the "crypto_id_credential_id" field.</summary>
  public const int CryptoIdCredentialIdFieldNumber = 2;
  private pb::ByteString cryptoIdCredentialId_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString CryptoIdCredentialId {
    get { return cryptoIdCredentialId_; }
    set {
      cryptoIdCredentialId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "user_file" field.</summary>
  public const int UserFileFieldNumber = 3;
  private pb::ByteString userFile_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString UserFile {
    get { return userFile_; }
    set {
      userFile_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "privilege_file" field.</summary>
  public const int PrivilegeFileFieldNumber = 4;
  private pb::ByteString privilegeFile_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString PrivilegeFile {
    get { return privilegeFile_; }
    set {
      privilegeFile_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "clear_audits" field.</summary>
  public const int ClearAuditsFieldNumber = 5;
  /// <summary>
  /// False is never written; only true travels on the wire.
  /// </summary>
  private bool clearAudits_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool ClearAudits {
    get { return clearAudits_; }
    set {
      clearAudits_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as MPDCardUpdates);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(MPDCardUpdates other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (CredentialId != other.CredentialId) return false;
    if (CryptoIdCredentialId != other.CryptoIdCredentialId) return false;
    if (UserFile != other.UserFile) return false;
    if (PrivilegeFile != other.PrivilegeFile) return false;
    if (ClearAudits != other.ClearAudits) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (CredentialId != 0) hash ^= CredentialId.GetHashCode();
    if (CryptoIdCredentialId.Length != 0) hash ^= CryptoIdCredentialId.GetHashCode();
    if (UserFile.Length != 0) hash ^= UserFile.GetHashCode();
    if (PrivilegeFile.Length != 0) hash ^= PrivilegeFile.GetHashCode();
    if (ClearAudits != false) hash ^= ClearAudits.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // A tag is the field number shifted left by three plus the wire type. 8 and 40 are varints for
    // fields 1 and 5; 18, 26 and 34 are length-delimited fields 2 to 4.
    if (CredentialId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(CredentialId);
    }
    if (CryptoIdCredentialId.Length != 0) {
      output.WriteRawTag(18);
      output.WriteBytes(CryptoIdCredentialId);
    }
    if (UserFile.Length != 0) {
      output.WriteRawTag(26);
      output.WriteBytes(UserFile);
    }
    if (PrivilegeFile.Length != 0) {
      output.WriteRawTag(34);
      output.WriteBytes(PrivilegeFile);
    }
    if (ClearAudits != false) {
      output.WriteRawTag(40);
      output.WriteBool(ClearAudits);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (CredentialId != 0) {
      // A negative CredentialId is sign-extended to a 10-byte varint, so with the tag it takes 11
      // bytes. 300 takes 2 bytes plus the tag, 3 in all.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CredentialId);
    }
    if (CryptoIdCredentialId.Length != 0) {
      // ComputeBytesSize counts the length varint plus the data. A 16-byte value adds 1 + 1 + 16 =
      // 18 bytes.
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(CryptoIdCredentialId);
    }
    if (UserFile.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserFile);
    }
    if (PrivilegeFile.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(PrivilegeFile);
    }
    if (ClearAudits != false) {
      // One byte for tag 40 and one for the bool varint. The branch runs only when the flag is
      // true.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(MPDCardUpdates other) {
    if (other == null) {
      return;
    }
    // As with every scalar here, only non-default values are taken from other. A zero
    // CredentialId, empty byte fields or a false ClearAudits in other leave this instance's values
    // untouched.
    if (other.CredentialId != 0) {
      CredentialId = other.CredentialId;
    }
    if (other.CryptoIdCredentialId.Length != 0) {
      CryptoIdCredentialId = other.CryptoIdCredentialId;
    }
    if (other.UserFile.Length != 0) {
      UserFile = other.UserFile;
    }
    if (other.PrivilegeFile.Length != 0) {
      PrivilegeFile = other.PrivilegeFile;
    }
    if (other.ClearAudits != false) {
      ClearAudits = other.ClearAudits;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          CredentialId = input.ReadInt32();
          break;
        }
        case 18: {
          CryptoIdCredentialId = input.ReadBytes();
          break;
        }
        case 26: {
          UserFile = input.ReadBytes();
          break;
        }
        case 34: {
          PrivilegeFile = input.ReadBytes();
          break;
        }
        case 40: {
          ClearAudits = input.ReadBool();
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
