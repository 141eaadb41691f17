/*
 * Describes one door's state as three protobuf fields: DoorId (field 1, int32), and LockState and
 * Mues (fields 2 and 3), both MpdLockState values sent as enum varints. Parsing through Parser or
 * MergeFrom(CodedInputStream) lands in InternalMergeFrom, writing through WriteTo lands in
 * InternalWriteTo, and CalculateSize predicts the byte count using the same conditions. The
 * defaults are 0 for DoorId and MpdLockState.LsLocked for both enums. A field holding its default
 * isn't written, doesn't change the hash and doesn't override on merge, so LsLocked and an absent
 * field read back the same. GetDoorStateResponse embeds this message and calls its Clone, Equals
 * and MergeFrom.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

public sealed class MpdDoorStateNotification : pb::IMessage<MpdDoorStateNotification>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser; each parse starts from a new instance holding the defaults.
  /// </summary>
  static readonly pb::MessageParser<MpdDoorStateNotification> _parser = new pb::MessageParser<MpdDoorStateNotification>(() => new MpdDoorStateNotification());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<MpdDoorStateNotification> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Takes the descriptor from position 88 in AcsMpdReflection.Descriptor's message list.
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[88]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MpdDoorStateNotification() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MpdDoorStateNotification(MpdDoorStateNotification other) : this() {
    // All three fields are value types, so plain assignment copies them; only the unknown-field
    // set needs an explicit clone.
    doorId_ = other.doorId_;
    lockState_ = other.lockState_;
    mues_ = other.mues_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MpdDoorStateNotification Clone() {
    return new MpdDoorStateNotification(this);
  }

  /// <summary>Field number for the "DoorId" field.</summary>
  public const int DoorIdFieldNumber = 1;
  /// <summary>
  /// Defaults to 0, which the write, size, hash and merge code treat as unset.
  /// </summary>
  private int doorId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int DoorId {
    get { return doorId_; }
    set {
      doorId_ = value;
    }
  }

  /// <summary>Field number for the "LockState" field.</summary>
  public const int LockStateFieldNumber = 2;
  /// <summary>
  /// Starts at LsLocked, the value the serializer treats as default, so a new notification holds
  /// LsLocked for LockState until it is set or parsed.
  /// </summary>
  private global::Models.AcsMpd.MpdLockState lockState_ = global::Models.AcsMpd.MpdLockState.LsLocked;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::Models.AcsMpd.MpdLockState LockState {
    get { return lockState_; }
    set {
      lockState_ = value;
    }
  }

  /// <summary>Field number for the "MUES" field.</summary>
  public const int MuesFieldNumber = 3;
  /// <summary>
  /// Same enum type and same LsLocked default as LockState, held separately under field 3.
  /// </summary>
  private global::Models.AcsMpd.MpdLockState mues_ = global::Models.AcsMpd.MpdLockState.LsLocked;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::Models.AcsMpd.MpdLockState Mues {
    get { return mues_; }
    set {
      mues_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as MpdDoorStateNotification);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(MpdDoorStateNotification other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // All three fields and the unknown fields must match, and the enums are compared by value.
    if (DoorId != other.DoorId) return false;
    if (LockState != other.LockState) return false;
    if (Mues != other.Mues) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (DoorId != 0) hash ^= DoorId.GetHashCode();
    // Each enum adds to the hash only when it isn't LsLocked, so a notification with all defaults
    // and no unknown fields hashes to 1.
    if (LockState != global::Models.AcsMpd.MpdLockState.LsLocked) hash ^= LockState.GetHashCode();
    if (Mues != global::Models.AcsMpd.MpdLockState.LsLocked) hash ^= Mues.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (DoorId != 0) {
      // Tag 8 is field 1 as a varint, (1 << 3) | 0.
      output.WriteRawTag(8);
      output.WriteInt32(DoorId);
    }
    if (LockState != global::Models.AcsMpd.MpdLockState.LsLocked) {
      // Tag 16 is field 2 as a varint, and the enum goes out as its int value via WriteEnum.
      output.WriteRawTag(16);
      output.WriteEnum((int) LockState);
    }
    if (Mues != global::Models.AcsMpd.MpdLockState.LsLocked) {
      // Tag 24 is field 3, (3 << 3) | 0, written the same way as LockState.
      output.WriteRawTag(24);
      output.WriteEnum((int) Mues);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (DoorId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(DoorId);
    }
    if (LockState != global::Models.AcsMpd.MpdLockState.LsLocked) {
      // Each enum costs one tag byte plus the varint size of its int value. An int value between 1
      // and 127 takes one varint byte, so 2 in all.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) LockState);
    }
    if (Mues != global::Models.AcsMpd.MpdLockState.LsLocked) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Mues);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(MpdDoorStateNotification other) {
    if (other == null) {
      return;
    }
    if (other.DoorId != 0) {
      DoorId = other.DoorId;
    }
    // Only non-LsLocked values are copied, so merging can set a lock state but can't set either
    // field back to LsLocked.
    if (other.LockState != global::Models.AcsMpd.MpdLockState.LsLocked) {
      LockState = other.LockState;
    }
    if (other.Mues != global::Models.AcsMpd.MpdLockState.LsLocked) {
      Mues = other.Mues;
    }
    // The unknown fields of both notifications are combined.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Tags other than 8, 16 and 24 are kept and written back out after the known fields.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // When a tag repeats, each occurrence overwrites the last, so the final value read for
          // each tag wins.
          DoorId = input.ReadInt32();
          break;
        }
        case 16: {
          // ReadEnum returns an int that is cast straight to MpdLockState, so a number with no
          // named member is kept as that number.
          LockState = (global::Models.AcsMpd.MpdLockState) input.ReadEnum();
          break;
        }
        case 24: {
          Mues = (global::Models.AcsMpd.MpdLockState) input.ReadEnum();
          break;
        }
      }
    }
  }
}

}
#endregion
