/*
 * Holds two opaque byte fields, AuthTimeAndNonce and AuthTimeSignature, as a Protocol Buffers
 * message, and handles its binary encoding, decoding, cloning, merging and value equality. Writing
 * goes from WriteTo through the output stream into InternalWriteTo, which emits each non-empty
 * field after its tag. Reading goes from Parser or MergeFrom(CodedInputStream) into
 * InternalMergeFrom, which dispatches on tags and keeps unrecognised ones in _unknownFields so
 * they are written back out. CalculateSize has to agree byte for byte with InternalWriteTo,
 * because the stream uses it to size the length prefix when this message is nested inside another.
 * An empty ByteString counts as unset throughout: it is never written, never merged over a set
 * value, and left out of the hash.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

  /// <summary>
  /// <cmdrx> 
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public sealed partial class ControllerAcsAuthInfo : pb::IMessage<ControllerAcsAuthInfo>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory hands each parse a fresh instance, so parsing never reuses or
    /// mutates an existing message.
    /// </summary>
    private static readonly pb::MessageParser<ControllerAcsAuthInfo> _parser = new pb::MessageParser<ControllerAcsAuthInfo>(() => new ControllerAcsAuthInfo());
    /// <summary>
    /// Holds data under tags this type does not recognise, gathered by parsing and merging. It
    /// stays null until the first such tag arrives, which is why every use checks for null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<ControllerAcsAuthInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this type's descriptor at position 108 in the message list of
      // AcsMpdReflection.Descriptor. Reflection-based tools, such as the JSON formatter behind
      // ToString, go through this descriptor.
      get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[108]; }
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
    public ControllerAcsAuthInfo() {
      // This is a partial hook. When no other part of the class implements OnConstruction, the
      // call is removed and construction does nothing extra.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public ControllerAcsAuthInfo(ControllerAcsAuthInfo other) : this() {
      // ByteString is immutable, so sharing the same instances with other still gives an
      // independent copy. Only the unknown-field set is cloned.
      authTimeAndNonce_ = other.authTimeAndNonce_;
      authTimeSignature_ = other.authTimeSignature_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public ControllerAcsAuthInfo Clone() {
      return new ControllerAcsAuthInfo(this);
    }

    /// <summary>Field number for the "AuthTimeAndNonce" field.</summary>
    public const int AuthTimeAndNonceFieldNumber = 1;
    /// <summary>
    /// Starts empty rather than null, and the setter keeps it non-null, so Length can be read
    /// anywhere without a null guard.
    /// </summary>
    private pb::ByteString authTimeAndNonce_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString AuthTimeAndNonce {
      get { return authTimeAndNonce_; }
      set {
        // Null throws ArgumentNullException. To clear the field, assign ByteString.Empty instead.
        authTimeAndNonce_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "AuthTimeSignature" field.</summary>
    public const int AuthTimeSignatureFieldNumber = 2;
    private pb::ByteString authTimeSignature_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString AuthTimeSignature {
      get { return authTimeSignature_; }
      set {
        authTimeSignature_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // Any object that is not a ControllerAcsAuthInfo becomes null here and so compares unequal.
      return Equals(other as ControllerAcsAuthInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(ControllerAcsAuthInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString equality compares contents, so two messages holding equal bytes in different
      // instances are equal.
      if (AuthTimeAndNonce != other.AuthTimeAndNonce) return false;
      if (AuthTimeSignature != other.AuthTimeSignature) return false;
      // Unknown fields count as well. Two messages with identical known fields but different
      // unrecognised data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-empty fields. A message with both fields empty and no
      // unknown fields therefore hashes to 1, which matches Equals treating empty as the default.
      int hash = 1;
      if (AuthTimeAndNonce.Length != 0) hash ^= AuthTimeAndNonce.GetHashCode();
      if (AuthTimeSignature.Length != 0) hash ^= AuthTimeSignature.GetHashCode();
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
      // Tag 10 is field 1 with wire type 2 (length-delimited). An empty value is skipped, so on
      // the wire it looks the same as an absent one.
      if (AuthTimeAndNonce.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(AuthTimeAndNonce);
      }
      if (AuthTimeSignature.Length != 0) {
        // Tag 18 is field 2 with wire type 2.
        output.WriteRawTag(18);
        output.WriteBytes(AuthTimeSignature);
      }
      if (_unknownFields != null) {
        // Unknown fields are written last, after the known fields in field-number order.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (AuthTimeAndNonce.Length != 0) {
        // Adds one tag byte plus the length prefix and the bytes themselves. For a 16-byte nonce
        // that is 1 + 1 + 16 = 18.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(AuthTimeAndNonce);
      }
      if (AuthTimeSignature.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(AuthTimeSignature);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(ControllerAcsAuthInfo other) {
      if (other == null) {
        return;
      }
      // Only non-empty values overwrite, so a merge can never clear a field here. A value set in
      // other replaces ours rather than being appended to it.
      if (other.AuthTimeAndNonce.Length != 0) {
        AuthTimeAndNonce = other.AuthTimeAndNonce;
      }
      if (other.AuthTimeSignature.Length != 0) {
        AuthTimeSignature = other.AuthTimeSignature;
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
      // ReadTag returns 0 at the end of the input, or at the end of the enclosing length-limited
      // message, and that ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are stored so they can be written back out. This includes a known
            // field number arriving with a different wire type, since only tags 10 and 18 match.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If the field appears more than once in the input, the last occurrence wins.
            AuthTimeAndNonce = input.ReadBytes();
            break;
          }
          case 18: {
            AuthTimeSignature = input.ReadBytes();
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
