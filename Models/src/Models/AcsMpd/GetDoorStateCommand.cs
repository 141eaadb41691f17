/*
 * Carries one int, DoorId, as protobuf field 1 and converts it between object and binary form.
 * Reads go through Parser or MergeFrom(CodedInputStream) into InternalMergeFrom. Writes go through
 * WriteTo into InternalWriteTo, with CalculateSize computing the same byte count in advance. Zero
 * counts as unset: a DoorId of 0 isn't written, doesn't override on merge and doesn't affect the
 * hash, so it can't be told apart from a missing field. Unknown tags survive a read-write round
 * trip in _unknownFields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

public sealed class GetDoorStateCommand : pb::IMessage<GetDoorStateCommand>
    , pb::IBufferMessage
{
  /// <summary>
  /// Parser shared by all callers, creating a new empty command for each message it reads.
  /// </summary>
  static readonly pb::MessageParser<GetDoorStateCommand> _parser = new pb::MessageParser<GetDoorStateCommand>(() => new GetDoorStateCommand());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<GetDoorStateCommand> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Takes the descriptor from position 86 in the message list that AcsMpdReflection.Descriptor
    // exposes.
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[86]; }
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
  public GetDoorStateCommand() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public GetDoorStateCommand(GetDoorStateCommand other) : this() {
    // Copies the int by value and clones the unknown-field set, so later changes to the clone
    // don't reach the source.
    doorId_ = other.doorId_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public GetDoorStateCommand Clone() {
    return new GetDoorStateCommand(this);
  }

  /// <summary>Field number for the "DoorId" field.</summary>
  public const int DoorIdFieldNumber = 1;
  /// <summary>
  /// Defaults to 0, which InternalWriteTo, CalculateSize and MergeFrom all treat as not set.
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

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as GetDoorStateCommand);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(GetDoorStateCommand other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Unknown fields count toward equality alongside DoorId.
    if (DoorId != other.DoorId) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Only a non-zero DoorId changes the hash from its starting value of 1, so an empty command
    // with no unknown fields hashes to 1.
    if (DoorId != 0) hash ^= DoorId.GetHashCode();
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
      // Tag 8 is field 1 as a varint, (1 << 3) | 0, followed by the int32 value.
      output.WriteRawTag(8);
      output.WriteInt32(DoorId);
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
      // One tag byte plus the varint length of the id. DoorId 5 gives 1 + 1 = 2 bytes and DoorId
      // 300 gives 1 + 2 = 3, while a negative id takes 10 varint bytes, so 11 in total. This must
      // use the same non-zero test as InternalWriteTo.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(DoorId);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(GetDoorStateCommand other) {
    if (other == null) {
      return;
    }
    // A zero DoorId in the source leaves this command's id as it is; any other value overwrites
    // it.
    if (other.DoorId != 0) {
      DoorId = other.DoorId;
    }
    // The unknown fields of both messages are combined rather than replaced.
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
    // The loop stops when ReadTag returns 0 at the end of input. If field 1 repeats, the last id
    // read is kept.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Tags other than 8 are kept so they are written back on the next serialization.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          DoorId = input.ReadInt32();
          break;
        }
      }
    }
  }
}

}
#endregion
