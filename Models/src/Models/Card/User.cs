/*
 * Holds a card owner's record: two unsigned integers, four byte strings and two optional DateTime
 * sub-messages, along with protobuf wire conversion, equality, hashing, cloning and merging.
 * Integers and byte strings treat zero or empty as unset. Such values are not written to the wire
 * and not copied by MergeFrom, so a merge can never reset a field to zero or empty. The two dates
 * are null until set and are skipped while null. The byte-string setters reject null, so every
 * byte-string getter returns a value and the Length checks elsewhere need no null test.
 * Unrecognised fields read from the wire are kept and written back after the known ones.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.Card {

  #region Messages
  /// <summary>
  /// Структура, содержащая информацию о владельце карты
  /// </summary>
  public sealed class User : pb::IMessage<User>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser instance is shared by every caller; its factory makes an empty User, which
    /// parsing then fills.
    /// </summary>
    private static readonly pb::MessageParser<User> _parser = new pb::MessageParser<User>(() => new User());
    /// <summary>
    /// Holds fields read from the wire whose tags match no case in InternalMergeFrom; it stays null
    /// until the first such field is read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<User> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects User from the message types listed by CardReflection's file descriptor.
      get { return global::Models.Card.CardReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public User() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public User(User other) : this() {
      // Integers are copied by value and ByteString references are shared. ByteString contents
      // cannot change after creation, so neither copy can see changes through the other.
      formatVersion_ = other.formatVersion_;
      systemId_ = other.systemId_;
      encodedId_ = other.encodedId_;
      oidBitCount_ = other.oidBitCount_;
      oid_ = other.oid_;
      // The dates are copied through DateTime.Clone, and a null date stays null.
      activationDate_ = other.activationDate_ != null ? other.activationDate_.Clone() : null;
      expirationDate_ = other.expirationDate_ != null ? other.expirationDate_.Clone() : null;
      pin_ = other.pin_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public User Clone() {
      return new User(this);
    }

    /// <summary>Field number for the "formatVersion" field.</summary>
    public const int FormatVersionFieldNumber = 1;
    private uint formatVersion_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint FormatVersion {
      get { return formatVersion_; }
      set {
        formatVersion_ = value;
      }
    }

    /// <summary>Field number for the "systemId" field.</summary>
    public const int SystemIdFieldNumber = 2;
    /// <summary>
    /// The default is ByteString.Empty, not null, so SystemId.Length can be read without a null
    /// check.
    /// </summary>
    private pb::ByteString systemId_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString SystemId {
      get { return systemId_; }
      set {
        // CheckNotNull throws ArgumentNullException for null; to clear the field, assign
        // ByteString.Empty.
        systemId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "encodedId" field.</summary>
    public const int EncodedIdFieldNumber = 3;
    private pb::ByteString encodedId_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString EncodedId {
      get { return encodedId_; }
      set {
        encodedId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "oidBitCount" field.</summary>
    public const int OidBitCountFieldNumber = 4;
    /// <summary>
    /// This count is stored, compared and written separately from Oid; nothing in this class ties
    /// it to Oid.Length.
    /// </summary>
    private uint oidBitCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint OidBitCount {
      get { return oidBitCount_; }
      set {
        oidBitCount_ = value;
      }
    }

    /// <summary>Field number for the "oid" field.</summary>
    public const int OidFieldNumber = 5;
    private pb::ByteString oid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Oid {
      get { return oid_; }
      set {
        // The same null rule as SystemId applies: a null value throws, and ByteString.Empty clears
        // the field.
        oid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "activationDate" field.</summary>
    public const int ActivationDateFieldNumber = 6;
    /// <summary>
    /// Null means unset. A set DateTime is still written under tag 50 even if all its own fields
    /// are at their defaults.
    /// </summary>
    private global::Models.Shared.DateTime activationDate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.Shared.DateTime ActivationDate {
      get { return activationDate_; }
      set {
        activationDate_ = value;
      }
    }

    /// <summary>Field number for the "expirationDate" field.</summary>
    public const int ExpirationDateFieldNumber = 7;
    private global::Models.Shared.DateTime expirationDate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.Shared.DateTime ExpirationDate {
      get { return expirationDate_; }
      set {
        expirationDate_ = value;
      }
    }

    /// <summary>Field number for the "pin" field.</summary>
    public const int PinFieldNumber = 8;
    private pb::ByteString pin_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Pin {
      get { return pin_; }
      set {
        // The same null rule as the other byte strings applies.
        pin_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // An argument that is not a User becomes null through the as cast, and Equals(User) returns
      // false for null.
      return Equals(other as User);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(User other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (FormatVersion != other.FormatVersion) return false;
      // ByteString's != compares contents, so two instances holding the same bytes are equal.
      if (SystemId != other.SystemId) return false;
      if (EncodedId != other.EncodedId) return false;
      if (OidBitCount != other.OidBitCount) return false;
      if (Oid != other.Oid) return false;
      // A null date never equals a set one, even a set one with no fields; two nulls are equal.
      if (!object.Equals(ActivationDate, other.ActivationDate)) return false;
      if (!object.Equals(ExpirationDate, other.ExpirationDate)) return false;
      if (Pin != other.Pin) return false;
      // Unknown fields take part in equality, so extra unrecognised data makes otherwise equal
      // records unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Zero and empty values add nothing to the hash, which keeps it consistent with Equals,
      // where such values match a freshly constructed User.
      if (FormatVersion != 0) hash ^= FormatVersion.GetHashCode();
      if (SystemId.Length != 0) hash ^= SystemId.GetHashCode();
      if (EncodedId.Length != 0) hash ^= EncodedId.GetHashCode();
      if (OidBitCount != 0) hash ^= OidBitCount.GetHashCode();
      if (Oid.Length != 0) hash ^= Oid.GetHashCode();
      if (activationDate_ != null) hash ^= ActivationDate.GetHashCode();
      if (expirationDate_ != null) hash ^= ExpirationDate.GetHashCode();
      if (Pin.Length != 0) hash ^= Pin.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (FormatVersion != 0) {
        // Tags follow (field number << 3) | wire type. For example, 8 = (1 << 3) | 0 is field 1 as
        // a varint, 18 = (2 << 3) | 2 is field 2 as length-delimited bytes, 32 is field 4 as a
        // varint, 42 is field 5 as bytes, and 50, 58 and 66 are fields 6, 7 and 8 as
        // length-delimited.
        output.WriteRawTag(8);
        // WriteUInt32 uses a varint, so a value up to 127 takes one byte and 300 takes two.
        output.WriteUInt32(FormatVersion);
      }
      if (SystemId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteBytes(SystemId);
      }
      if (EncodedId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(EncodedId);
      }
      if (OidBitCount != 0) {
        output.WriteRawTag(32);
        output.WriteUInt32(OidBitCount);
      }
      if (Oid.Length != 0) {
        output.WriteRawTag(42);
        output.WriteBytes(Oid);
      }
      // The date is written whenever it is non-null, which is how a set but empty date stays
      // distinct from an unset one after a round trip.
      if (activationDate_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(ActivationDate);
      }
      if (expirationDate_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(ExpirationDate);
      }
      if (Pin.Length != 0) {
        output.WriteRawTag(66);
        output.WriteBytes(Pin);
      }
      // Unknown fields go after all known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (FormatVersion != 0) {
        // Worked example: FormatVersion 1 costs 1 tag byte plus 1 varint byte, or 2 bytes. A
        // 16-byte SystemId costs 1 tag byte, 1 length byte and 16 data bytes, or 18. These sums
        // must match what InternalWriteTo writes, or length prefixes computed from them would be
        // wrong.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(FormatVersion);
      }
      if (SystemId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SystemId);
      }
      if (EncodedId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncodedId);
      }
      if (OidBitCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(OidBitCount);
      }
      if (Oid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Oid);
      }
      if (activationDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ActivationDate);
      }
      if (expirationDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExpirationDate);
      }
      if (Pin.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Pin);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(User other) {
      // A null source leaves this record unchanged.
      if (other == null) {
        return;
      }
      // A zero or empty value in other counts as unset and leaves this field as it is; any other
      // value overwrites it.
      if (other.FormatVersion != 0) {
        FormatVersion = other.FormatVersion;
      }
      if (other.SystemId.Length != 0) {
        SystemId = other.SystemId;
      }
      if (other.EncodedId.Length != 0) {
        EncodedId = other.EncodedId;
      }
      if (other.OidBitCount != 0) {
        OidBitCount = other.OidBitCount;
      }
      if (other.Oid.Length != 0) {
        Oid = other.Oid;
      }
      // A new DateTime is created when needed and other's date is merged into it, so other's
      // instance is never stored here.
      if (other.activationDate_ != null) {
        if (activationDate_ == null) {
          ActivationDate = new global::Models.Shared.DateTime();
        }
        ActivationDate.MergeFrom(other.ActivationDate);
      }
      if (other.expirationDate_ != null) {
        if (expirationDate_ == null) {
          ExpirationDate = new global::Models.Shared.DateTime();
        }
        ExpirationDate.MergeFrom(other.ExpirationDate);
      }
      if (other.Pin.Length != 0) {
        Pin = other.Pin;
      }
      // Unknown fields from both records are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage reads the input through InternalMergeFrom below.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of this message's data, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag without a case goes here, including a known field number sent with an
            // unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // When a scalar or byte field appears more than once, each occurrence replaces the
            // last, so the final value read wins.
            FormatVersion = input.ReadUInt32();
            break;
          }
          case 18: {
            SystemId = input.ReadBytes();
            break;
          }
          case 26: {
            EncodedId = input.ReadBytes();
            break;
          }
          case 32: {
            OidBitCount = input.ReadUInt32();
            break;
          }
          case 42: {
            Oid = input.ReadBytes();
            break;
          }
          case 50: {
            // When a date field appears more than once, the later data merges into the existing
            // DateTime instead of replacing it.
            if (activationDate_ == null) {
              ActivationDate = new global::Models.Shared.DateTime();
            }
            input.ReadMessage(ActivationDate);
            break;
          }
          case 58: {
            if (expirationDate_ == null) {
              ExpirationDate = new global::Models.Shared.DateTime();
            }
            input.ReadMessage(ExpirationDate);
            break;
          }
          case 66: {
            // Like the other byte fields, a later Pin occurrence replaces the earlier one.
            Pin = input.ReadBytes();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
