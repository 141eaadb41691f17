/*
 * Holds one credential record as a protobuf message with ten scalar fields (eight byte strings,
 * one bool and one unsigned 64-bit number), plus any unrecognised fields met while parsing.
 * Reading enters through Parser or MergeFrom(CodedInputStream), which hand off to
 * InternalMergeFrom; writing enters through WriteTo, which hands off to InternalWriteTo.
 * CalculateSize must agree with InternalWriteTo byte for byte. Every path follows proto3 rules: an
 * empty byte string, false and zero are defaults that are never written, hashed or merged, so they
 * cannot be told apart from an unset field.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsController {

  public sealed class CredentialInfo : pb::IMessage<CredentialInfo>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Stays null until parsing meets a tag this message does not know, or until a merge brings
    /// unknown fields in. Every reader checks for null before use. Keeping these fields lets them
    /// be written back out unchanged after a parse and write.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Each FieldNumber constant is the wire field number. The tag on the wire is that number
    /// shifted left three bits, plus the wire type. So field 1 holding bytes (wire type 2) becomes
    /// tag 10.
    /// </summary>
    public const int UserEncodedIdFieldNumber = 1;
    /// <summary>
    /// Byte-string fields start as ByteString.Empty rather than null. This is why the Length checks
    /// elsewhere need no null test.
    /// </summary>
    private pb::ByteString userEncodedId_ = pb::ByteString.Empty;
    public const int CryptoIdCredentialIdFieldNumber = 2;
    private pb::ByteString cryptoIdCredentialId_ = pb::ByteString.Empty;
    public const int UserFileStructFieldNumber = 3;
    private pb::ByteString userFileStruct_ = pb::ByteString.Empty;
    public const int PrivilegeFileStructFieldNumber = 4;
    private pb::ByteString privilegeFileStruct_ = pb::ByteString.Empty;
    public const int HasChangesFieldNumber = 5;
    /// <summary>
    /// hasChanges_ and lastModified_ start at false and 0, which are their proto3 defaults, so a
    /// fresh message writes nothing for them.
    /// </summary>
    private bool hasChanges_;
    public const int LastModifiedFieldNumber = 6;
    private ulong lastModified_;
    public const int UserFileStructCRCFieldNumber = 7;
    private pb::ByteString userFileStructCRC_ = pb::ByteString.Empty;
    public const int UserFileStructPlainFieldNumber = 8;
    private pb::ByteString userFileStructPlain_ = pb::ByteString.Empty;
    public const int PrivilegeFileStructCRCFieldNumber = 9;
    private pb::ByteString privilegeFileStructCRC_ = pb::ByteString.Empty;
    public const int PrivilegeFileStructPlainFieldNumber = 10;
    private pb::ByteString privilegeFileStructPlain_ = pb::ByteString.Empty;

    /// <summary>
    /// One shared parser builds each new message from an empty instance and then merges the input
    /// bytes into it.
    /// </summary>
    private static readonly pb::MessageParser<CredentialInfo> _parser = new pb::MessageParser<CredentialInfo>(() => new CredentialInfo());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<CredentialInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 46 must match this message's position in the message list of the reflection
      // descriptor. If the two get out of step, reflection and JSON formatting would describe a
      // different message.
      get { return global::Models.AcsController.AcsControllerReflection.Descriptor.MessageTypes[46]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CredentialInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CredentialInfo(CredentialInfo other) : this() {
      // ByteString is immutable, so the copy shares the same instances instead of copying bytes.
      // Changing a field on either message later replaces the reference and leaves the other
      // message untouched.
      userEncodedId_ = other.userEncodedId_;
      cryptoIdCredentialId_ = other.cryptoIdCredentialId_;
      userFileStruct_ = other.userFileStruct_;
      privilegeFileStruct_ = other.privilegeFileStruct_;
      hasChanges_ = other.hasChanges_;
      lastModified_ = other.lastModified_;
      userFileStructCRC_ = other.userFileStructCRC_;
      userFileStructPlain_ = other.userFileStructPlain_;
      privilegeFileStructCRC_ = other.privilegeFileStructCRC_;
      privilegeFileStructPlain_ = other.privilegeFileStructPlain_;
      // The unknown-field set is mutable, so it is cloned rather than shared between the two
      // messages.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CredentialInfo Clone() {
      return new CredentialInfo(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString UserEncodedId {
      get { return userEncodedId_; }
      set {
        // A null value throws ArgumentNullException, which keeps the rule that byte-string fields
        // are never null. To clear the field, assign ByteString.Empty.
        userEncodedId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString CryptoIdCredentialId {
      get { return cryptoIdCredentialId_; }
      set {
        cryptoIdCredentialId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString UserFileStruct {
      get { return userFileStruct_; }
      set {
        userFileStruct_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString PrivilegeFileStruct {
      get { return privilegeFileStruct_; }
      set {
        privilegeFileStruct_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HasChanges {
      get { return hasChanges_; }
      set {
        // Value-type fields need no null check. Assigning false here makes the field
        // indistinguishable from unset.
        hasChanges_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ulong LastModified {
      get { return lastModified_; }
      set {
        lastModified_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString UserFileStructCRC {
      get { return userFileStructCRC_; }
      set {
        userFileStructCRC_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString UserFileStructPlain {
      get { return userFileStructPlain_; }
      set {
        userFileStructPlain_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString PrivilegeFileStructCRC {
      get { return privilegeFileStructCRC_; }
      set {
        privilegeFileStructCRC_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString PrivilegeFileStructPlain {
      get { return privilegeFileStructPlain_; }
      set {
        privilegeFileStructPlain_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, so the typed overload returns false.
      return Equals(other as CredentialInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(CredentialInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString overloads the != operator to compare contents, not references. Two separately
      // parsed messages with the same bytes are therefore equal.
      if (UserEncodedId != other.UserEncodedId) return false;
      if (CryptoIdCredentialId != other.CryptoIdCredentialId) return false;
      if (UserFileStruct != other.UserFileStruct) return false;
      if (PrivilegeFileStruct != other.PrivilegeFileStruct) return false;
      if (HasChanges != other.HasChanges) return false;
      if (LastModified != other.LastModified) return false;
      if (UserFileStructCRC != other.UserFileStructCRC) return false;
      if (UserFileStructPlain != other.UserFileStructPlain) return false;
      if (PrivilegeFileStructCRC != other.PrivilegeFileStructCRC) return false;
      if (PrivilegeFileStructPlain != other.PrivilegeFileStructPlain) return false;
      // The static object.Equals treats two null sets as equal and one null set as unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Only non-default fields are folded in with XOR, so an empty message hashes to 1. This
      // matches Equals, because default fields compare equal whether set or not.
      int hash = 1;
      if (UserEncodedId.Length != 0) hash ^= UserEncodedId.GetHashCode();
      if (CryptoIdCredentialId.Length != 0) hash ^= CryptoIdCredentialId.GetHashCode();
      if (UserFileStruct.Length != 0) hash ^= UserFileStruct.GetHashCode();
      if (PrivilegeFileStruct.Length != 0) hash ^= PrivilegeFileStruct.GetHashCode();
      if (HasChanges != false) hash ^= HasChanges.GetHashCode();
      if (LastModified != 0UL) hash ^= LastModified.GetHashCode();
      if (UserFileStructCRC.Length != 0) hash ^= UserFileStructCRC.GetHashCode();
      if (UserFileStructPlain.Length != 0) hash ^= UserFileStructPlain.GetHashCode();
      if (PrivilegeFileStructCRC.Length != 0) hash ^= PrivilegeFileStructCRC.GetHashCode();
      if (PrivilegeFileStructPlain.Length != 0) hash ^= PrivilegeFileStructPlain.GetHashCode();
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
      // Delegates to InternalWriteTo through the buffer-based writer.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order, and each is skipped when it holds its
      // default. A message with only UserEncodedId = {0x01, 0x02} writes the bytes 10, 2, 1, 2.
      if (UserEncodedId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(UserEncodedId);
      }
      if (CryptoIdCredentialId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteBytes(CryptoIdCredentialId);
      }
      if (UserFileStruct.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(UserFileStruct);
      }
      if (PrivilegeFileStruct.Length != 0) {
        output.WriteRawTag(34);
        output.WriteBytes(PrivilegeFileStruct);
      }
      if (HasChanges != false) {
        // Tag 40 is field 5 with wire type 0 (varint). A true value then takes one byte.
        output.WriteRawTag(40);
        output.WriteBool(HasChanges);
      }
      if (LastModified != 0UL) {
        // Tag 48 is field 6 as a varint, so small values take few bytes and large ones up to ten.
        output.WriteRawTag(48);
        output.WriteUInt64(LastModified);
      }
      if (UserFileStructCRC.Length != 0) {
        output.WriteRawTag(58);
        output.WriteBytes(UserFileStructCRC);
      }
      if (UserFileStructPlain.Length != 0) {
        output.WriteRawTag(66);
        output.WriteBytes(UserFileStructPlain);
      }
      if (PrivilegeFileStructCRC.Length != 0) {
        output.WriteRawTag(74);
        output.WriteBytes(PrivilegeFileStructCRC);
      }
      if (PrivilegeFileStructPlain.Length != 0) {
        output.WriteRawTag(82);
        output.WriteBytes(PrivilegeFileStructPlain);
      }
      if (_unknownFields != null) {
        // Unknown fields go last, after all known fields, exactly as they were captured.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Each known field's tag fits in one byte because every field number here is 15 or below.
      int size = 0;
      if (UserEncodedId.Length != 0) {
        // ComputeBytesSize counts the length prefix plus the data. A 3-byte value adds 1 + (1 + 3)
        // = 5.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserEncodedId);
      }
      if (CryptoIdCredentialId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(CryptoIdCredentialId);
      }
      if (UserFileStruct.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserFileStruct);
      }
      if (PrivilegeFileStruct.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(PrivilegeFileStruct);
      }
      if (HasChanges != false) {
        // One byte for tag 40 plus one byte for the bool varint.
        size += 1 + 1;
      }
      if (LastModified != 0UL) {
        // A varint uses 7 bits per byte. For example, 300 takes 2 bytes, so this field adds 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LastModified);
      }
      if (UserFileStructCRC.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserFileStructCRC);
      }
      if (UserFileStructPlain.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(UserFileStructPlain);
      }
      if (PrivilegeFileStructCRC.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(PrivilegeFileStructCRC);
      }
      if (PrivilegeFileStructPlain.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(PrivilegeFileStructPlain);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CredentialInfo other) {
      // Merging a null message is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values in the other message overwrite this one. Merging therefore cannot
      // reset a field to empty, false or 0; use the setter for that.
      if (other.UserEncodedId.Length != 0) {
        UserEncodedId = other.UserEncodedId;
      }
      if (other.CryptoIdCredentialId.Length != 0) {
        CryptoIdCredentialId = other.CryptoIdCredentialId;
      }
      if (other.UserFileStruct.Length != 0) {
        UserFileStruct = other.UserFileStruct;
      }
      if (other.PrivilegeFileStruct.Length != 0) {
        PrivilegeFileStruct = other.PrivilegeFileStruct;
      }
      if (other.HasChanges != false) {
        HasChanges = other.HasChanges;
      }
      if (other.LastModified != 0UL) {
        LastModified = other.LastModified;
      }
      if (other.UserFileStructCRC.Length != 0) {
        UserFileStructCRC = other.UserFileStructCRC;
      }
      if (other.UserFileStructPlain.Length != 0) {
        UserFileStructPlain = other.UserFileStructPlain;
      }
      if (other.PrivilegeFileStructCRC.Length != 0) {
        PrivilegeFileStructCRC = other.PrivilegeFileStructCRC;
      }
      if (other.PrivilegeFileStructPlain.Length != 0) {
        PrivilegeFileStructPlain = other.PrivilegeFileStructPlain;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Hands the stream to InternalMergeFrom. Existing field values remain unless the input
      // carries those fields.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. Fields may arrive in any
      // order.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Tags for fields this message lacks, or known numbers sent with a different wire
            // type, are kept in the unknown-field set instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If the same field appears more than once in the input, each read overwrites the
            // last, so the final occurrence wins.
            UserEncodedId = input.ReadBytes();
            break;
          }
          case 18: {
            CryptoIdCredentialId = input.ReadBytes();
            break;
          }
          case 26: {
            UserFileStruct = input.ReadBytes();
            break;
          }
          case 34: {
            PrivilegeFileStruct = input.ReadBytes();
            break;
          }
          case 40: {
            // Any non-zero varint reads as true.
            HasChanges = input.ReadBool();
            break;
          }
          case 48: {
            LastModified = input.ReadUInt64();
            break;
          }
          case 58: {
            UserFileStructCRC = input.ReadBytes();
            break;
          }
          case 66: {
            UserFileStructPlain = input.ReadBytes();
            break;
          }
          case 74: {
            PrivilegeFileStructCRC = input.ReadBytes();
            break;
          }
          case 82: {
            PrivilegeFileStructPlain = input.ReadBytes();
            break;
          }
        }
      }
    }

  }
}

#endregion Designer generated code
