/*
 * Holds a single true-or-false answer, IsCurrentlyConnectable, and converts it to and from the
 * protobuf binary format as field 2. Parsing goes through Parser or MergeFrom(CodedInputStream),
 * and both end in InternalMergeFrom. Writing goes through WriteTo into InternalWriteTo, and
 * CalculateSize must agree byte for byte with what InternalWriteTo emits. False is the default
 * value: it is never written, never merged over a true, and adds nothing to the hash, so a false
 * response with no unknown fields serializes to zero bytes. Tags the reader doesn't recognise are
 * kept in _unknownFields and written back out unchanged.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

public sealed class GetDoorIsConnectableResponse : pb::IMessage<GetDoorIsConnectableResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser whose factory hands out a fresh, empty instance for each parse, so it carries no
  /// per-message state.
  /// </summary>
  static readonly pb::MessageParser<GetDoorIsConnectableResponse> _parser = new pb::MessageParser<GetDoorIsConnectableResponse>(() => new GetDoorIsConnectableResponse());
  /// <summary>
  /// Holds fields read from the wire under tags this type doesn't know. It stays null until one
  /// arrives, and is compared, hashed, sized and re-written along with the known field.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<GetDoorIsConnectableResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks up this message's descriptor by its position, 85, in the message list of
    // AcsMpdReflection.Descriptor.
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[85]; }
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
  public GetDoorIsConnectableResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public GetDoorIsConnectableResponse(GetDoorIsConnectableResponse other) : this() {
    // Copy constructor behind Clone. The bool is copied by value, and the unknown fields are
    // cloned so the copy and the source don't share that set.
    isCurrentlyConnectable_ = other.isCurrentlyConnectable_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public GetDoorIsConnectableResponse Clone() {
    return new GetDoorIsConnectableResponse(this);
  }

  /// <summary>Field number for the "IsCurrentlyConnectable" field.</summary>
  public const int IsCurrentlyConnectableFieldNumber = 2;
  /// <summary>
  /// Backing field. It is false both when the answer is false and when field 2 was absent from the
  /// input, and the two cases can't be told apart.
  /// </summary>
  private bool isCurrentlyConnectable_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool IsCurrentlyConnectable {
    get { return isCurrentlyConnectable_; }
    set {
      isCurrentlyConnectable_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    // Any object that isn't a GetDoorIsConnectableResponse, null included, becomes null through
    // the as cast and so compares unequal.
    return Equals(other as GetDoorIsConnectableResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(GetDoorIsConnectableResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Unknown fields take part as well, so two responses with the same flag but different
    // unrecognised wire data are not equal.
    if (IsCurrentlyConnectable != other.IsCurrentlyConnectable) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // The hash starts at 1 and XORs in only non-default values, so an empty response with no
    // unknown fields hashes to 1.
    if (IsCurrentlyConnectable != false) hash ^= IsCurrentlyConnectable.GetHashCode();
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
    // Tag 16 is field 2 with the varint wire type, (2 << 3) | 0. Skipping false keeps the default
    // off the wire.
    if (IsCurrentlyConnectable != false) {
      output.WriteRawTag(16);
      output.WriteBool(IsCurrentlyConnectable);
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
    if (IsCurrentlyConnectable != false) {
      // One byte for tag 16 and one for the bool varint, so a true response is 2 bytes plus any
      // unknown fields. This must mirror the condition in InternalWriteTo.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(GetDoorIsConnectableResponse other) {
    if (other == null) {
      return;
    }
    // Only a true in the source is copied, so a source holding false can't turn a true here back
    // to false.
    if (other.IsCurrentlyConnectable != false) {
      IsCurrentlyConnectable = other.IsCurrentlyConnectable;
    }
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
    // ReadTag yields 0 at the end of the input, which ends the loop. If field 2 repeats, the last
    // value read wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unrecognised tags are stored rather than dropped, so a later write re-emits them.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 16: {
          IsCurrentlyConnectable = input.ReadBool();
          break;
        }
      }
    }
  }
}

}
#endregion
