/*
 * Wraps one nested MpdDoorStateNotification as protobuf field 1 and converts the whole response to
 * and from binary form. The field is a reference that stays null until it is set or read, and null
 * stands for absent: nothing is written, sized or hashed for it. Parsing via Parser or
 * MergeFrom(CodedInputStream) reaches InternalMergeFrom, which creates the notification on demand
 * and lets it parse its own bytes. Writing via WriteTo reaches InternalWriteTo, which nests the
 * notification's encoding behind a length prefix. Merging and copying both go down into the
 * notification instead of sharing the instance.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

public sealed class GetDoorStateResponse : pb::IMessage<GetDoorStateResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser that starts each parse from a new response whose notification is null.
  /// </summary>
  static readonly pb::MessageParser<GetDoorStateResponse> _parser = new pb::MessageParser<GetDoorStateResponse>(() => new GetDoorStateResponse());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<GetDoorStateResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Takes the descriptor from position 87 in AcsMpdReflection.Descriptor's message list.
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[87]; }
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
  public GetDoorStateResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public GetDoorStateResponse(GetDoorStateResponse other) : this() {
    // Makes a deep copy: the nested notification is cloned through its own Clone rather than
    // shared, and a null stays null.
    doorStateNotification_ = other.doorStateNotification_ != null ? other.doorStateNotification_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public GetDoorStateResponse Clone() {
    return new GetDoorStateResponse(this);
  }

  /// <summary>Field number for the "DoorStateNotification" field.</summary>
  public const int DoorStateNotificationFieldNumber = 1;
  /// <summary>
  /// Null until assigned or parsed. The setter stores whatever it is given, including null, without
  /// copying it, so the caller and this response then share that instance.
  /// </summary>
  private global::Models.AcsMpd.MpdDoorStateNotification doorStateNotification_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::Models.AcsMpd.MpdDoorStateNotification DoorStateNotification {
    get { return doorStateNotification_; }
    set {
      doorStateNotification_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as GetDoorStateResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(GetDoorStateResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals handles a null on either side and otherwise defers to
    // MpdDoorStateNotification.Equals. Two responses holding equal but separate notifications
    // therefore compare equal.
    if (!object.Equals(DoorStateNotification, other.DoorStateNotification)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Tests the backing field, and adds the nested hash only when a notification is present.
    if (doorStateNotification_ != null) hash ^= DoorStateNotification.GetHashCode();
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
    if (doorStateNotification_ != null) {
      // Tag 10 is field 1 with the length-delimited wire type, (1 << 3) | 2. WriteMessage then
      // writes the nested size followed by the nested bytes.
      output.WriteRawTag(10);
      output.WriteMessage(DoorStateNotification);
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
    if (doorStateNotification_ != null) {
      // ComputeMessageSize covers both the length prefix and the nested bytes. For a notification
      // of 2 bytes this adds 1 + 1 + 2 = 4.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DoorStateNotification);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(GetDoorStateResponse other) {
    if (other == null) {
      return;
    }
    // A present source notification is merged field by field into this one, after creating an
    // empty one here if needed. Values here that the source leaves at their defaults survive, and
    // an absent source notification changes nothing.
    if (other.doorStateNotification_ != null) {
      if (doorStateNotification_ == null) {
        DoorStateNotification = new global::Models.AcsMpd.MpdDoorStateNotification();
      }
      DoorStateNotification.MergeFrom(other.DoorStateNotification);
    }
    // The unknown fields of both responses are combined.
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
          // Unknown tags are saved so they can be written out again.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // If field 1 appears more than once, later occurrences merge into the same notification
          // instead of replacing it.
          if (doorStateNotification_ == null) {
            DoorStateNotification = new global::Models.AcsMpd.MpdDoorStateNotification();
          }
          // ReadMessage reads the length prefix and limits the nested parse to that many bytes.
          input.ReadMessage(DoorStateNotification);
          break;
        }
      }
    }
  }
}

}
#endregion
