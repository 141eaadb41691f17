#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class AcsMpdResponsePackage : pb::IMessage<AcsMpdResponsePackage>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<AcsMpdResponsePackage> _parser = new pb::MessageParser<AcsMpdResponsePackage>(() => new AcsMpdResponsePackage());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<AcsMpdResponsePackage> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // The index follows the order of message declarations in the schema, so reordering them there
    // changes which descriptor this returns.
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AcsMpdResponsePackage() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AcsMpdResponsePackage(AcsMpdResponsePackage other) : this() {
    commandStatus_ = other.commandStatus_;
    // ByteString is immutable, so sharing the instance between copies is enough to copy the value.
    encryptedResponse_ = other.encryptedResponse_;
    isCompressedWithBrotli_ = other.isCompressedWithBrotli_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AcsMpdResponsePackage Clone() {
    return new AcsMpdResponsePackage(this);
  }

  /// <summary>Field number for the "CommandStatus" field.</summary>
  public const int CommandStatusFieldNumber = 1;
  private global::Models.Shared.CommandStatus commandStatus_ = global::Models.Shared.CommandStatus.Pending;
  /// <summary>
  /// With what status was the command completed: (Completed/Failed)?
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.Shared.CommandStatus CommandStatus {
    get { return commandStatus_; }
    set {
      commandStatus_ = value;
    }
  }

  /// <summary>Field number for the "EncryptedResponse" field.</summary>
  public const int EncryptedResponseFieldNumber = 2;
  private pb::ByteString encryptedResponse_ = pb::ByteString.Empty;
  /// <summary>
  /// The serialized MPDMessage, which is then encrypted and can then be deserialized back into AcsMpdResponseCommand message on the other side.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pb::ByteString EncryptedResponse {
    get { return encryptedResponse_; }
    set {
      // Null is rejected; use ByteString.Empty to mean no payload.
      encryptedResponse_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "IsCompressedWithBrotli" field.</summary>
  public const int IsCompressedWithBrotliFieldNumber = 3;
  private bool isCompressedWithBrotli_;
  /// <summary>
  /// Sets if data is it compressed or not, if it is decompress first
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool IsCompressedWithBrotli {
    get { return isCompressedWithBrotli_; }
    set {
      isCompressedWithBrotli_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as AcsMpdResponsePackage);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(AcsMpdResponsePackage other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (CommandStatus != other.CommandStatus) return false;
    // ByteString's inequality operator compares content, not references.
    if (EncryptedResponse != other.EncryptedResponse) return false;
    if (IsCompressedWithBrotli != other.IsCompressedWithBrotli) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Fields at their default value are left out of the hash, the same way they are left out of
    // serialization.
    if (CommandStatus != global::Models.Shared.CommandStatus.Pending) hash ^= CommandStatus.GetHashCode();
    if (EncryptedResponse.Length != 0) hash ^= EncryptedResponse.GetHashCode();
    if (IsCompressedWithBrotli != false) hash ^= IsCompressedWithBrotli.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Values equal to their defaults (Pending, empty bytes, false) are never written, so a reader
    // cannot tell Pending from an absent status.
    if (CommandStatus != global::Models.Shared.CommandStatus.Pending) {
      // Tag 8 is field 1 with varint wire type (1 << 3 | 0).
      output.WriteRawTag(8);
      output.WriteEnum((int) CommandStatus);
    }
    if (EncryptedResponse.Length != 0) {
      // Tag 18 is field 2 with length-delimited wire type (2 << 3 | 2).
      output.WriteRawTag(18);
      output.WriteBytes(EncryptedResponse);
    }
    if (IsCompressedWithBrotli != false) {
      // Tag 24 is field 3 with varint wire type (3 << 3 | 0).
      output.WriteRawTag(24);
      output.WriteBool(IsCompressedWithBrotli);
    }
    // Fields this type does not know are written back out, so passing a message from a newer
    // schema through this code keeps them.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (CommandStatus != global::Models.Shared.CommandStatus.Pending) {
      // The tag costs one byte because field numbers 1 to 15 fit in a single varint byte.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) CommandStatus);
    }
    if (EncryptedResponse.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedResponse);
    }
    if (IsCompressedWithBrotli != false) {
      // One tag byte plus one byte for the bool value.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(AcsMpdResponsePackage other) {
    if (other == null) {
      return;
    }
    // Default values in other never overwrite this message's values, so merging in a Pending
    // status leaves an existing status unchanged.
    if (other.CommandStatus != global::Models.Shared.CommandStatus.Pending) {
      CommandStatus = other.CommandStatus;
    }
    if (other.EncryptedResponse.Length != 0) {
      EncryptedResponse = other.EncryptedResponse;
    }
    if (other.IsCompressedWithBrotli != false) {
      IsCompressedWithBrotli = other.IsCompressedWithBrotli;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // A zero tag means the input has ended; within one message, a field that repeats ends up with
    // its last value.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
      default:
        // Unrecognised tags are kept rather than dropped, so they can be written out again
        // unchanged.
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
        break;
      case 8: {
        // Numbers with no matching enum member are still cast and kept as the raw value.
        CommandStatus = (global::Models.Shared.CommandStatus) input.ReadEnum();
        break;
      }
      case 18: {
        EncryptedResponse = input.ReadBytes();
        break;
      }
      case 24: {
        IsCompressedWithBrotli = input.ReadBool();
        break;
      }
    }
    }
  }

}

#endregion

}

#endregion Designer generated code
