/*
 * Defines two protocol buffer messages: MessageUnion and CustomMotorConfig. MessageUnion pairs a
 * MessageType with an opaque byte payload, so one container can carry any of fourteen named kinds
 * of content. CustomMotorConfig holds four boolean flags plus a uint. Each class parses through
 * its static Parser or MergeFrom(CodedInputStream), which pass control to InternalMergeFrom, and
 * serializes through WriteTo, which passes control to InternalWriteTo. CalculateSize has to agree
 * byte for byte with what InternalWriteTo emits. Fields equal to their default are left off the
 * wire, and unrecognized tags are kept in _unknownFields and written back after the known fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.OfflineLock {

  #region Messages
  /// <summary>
  ///Wrapper for messages to handle polymorphics containers
  /// </summary>
  public sealed partial class MessageUnion : pb::IMessage<MessageUnion>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser is shared by the whole class; its factory creates an empty MessageUnion for each
    /// parse, which the input then fills.
    /// </summary>
    private static readonly pb::MessageParser<MessageUnion> _parser = new pb::MessageParser<MessageUnion>(() => new MessageUnion());
    /// <summary>
    /// Holds fields read under tags this class does not recognize; it stays null until one is seen,
    /// and every use either checks for null or goes through UnknownFieldSet helpers that accept
    /// null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MessageUnion> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 must match this message's position in the message list of the file descriptor held
      // by OfflineLockReflection.
      get { return global::Models.OfflineLock.OfflineLockReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MessageUnion() {
      // Runs after the field initializers have set Type to LockConfigBundle and Bundle to empty;
      // if no partial implementation exists the call does nothing.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MessageUnion(MessageUnion other) : this() {
      // The copy constructor copies field by field. ByteString is immutable, so both instances can
      // hold the same Bundle, while unknown fields are cloned so that later merges into one do not
      // show up in the other.
      type_ = other.type_;
      bundle_ = other.bundle_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MessageUnion Clone() {
      return new MessageUnion(this);
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 1;
    /// <summary>
    /// The zero-valued member is the default, so a message whose type is LockConfigBundle writes no
    /// type field at all, and a reader that finds none ends with LockConfigBundle.
    /// </summary>
    private global::Models.OfflineLock.MessageUnion.Types.MessageType type_ = global::Models.OfflineLock.MessageUnion.Types.MessageType.LockConfigBundle;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.OfflineLock.MessageUnion.Types.MessageType Type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    /// <summary>Field number for the "bundle" field.</summary>
    public const int BundleFieldNumber = 2;
    /// <summary>
    /// Starts as the empty ByteString rather than null, so the Length checks below can rely on a
    /// non-null value.
    /// </summary>
    private pb::ByteString bundle_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Bundle {
      get { return bundle_; }
      set {
        // Null is rejected with an ArgumentNullException, which keeps bundle_ non-null; to clear
        // the payload, assign ByteString.Empty.
        bundle_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast turns any object that is not a MessageUnion into null, which the typed
      // overload answers with false.
      return Equals(other as MessageUnion);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MessageUnion other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Enum values compare numerically and ByteString's != operator compares contents, so two
      // separately parsed messages with the same bytes are equal; their unknown fields must also
      // match.
      if (Type != other.Type) return false;
      if (Bundle != other.Bundle) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only fields that differ from their defaults, so an unset field and
      // a field explicitly set to its default hash the same, in line with Equals.
      int hash = 1;
      if (Type != global::Models.OfflineLock.MessageUnion.Types.MessageType.LockConfigBundle) hash ^= Type.GetHashCode();
      if (Bundle.Length != 0) hash ^= Bundle.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Delegates to InternalWriteTo through the buffer-based writer.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Type != global::Models.OfflineLock.MessageUnion.Types.MessageType.LockConfigBundle) {
        // Tag 8 is field 1 with wire type 0 (varint), that is (1 << 3) | 0; the enum is written as
        // its integer value.
        output.WriteRawTag(8);
        output.WriteEnum((int) Type);
      }
      if (Bundle.Length != 0) {
        // Tag 18 is field 2 with wire type 2 (length-delimited), that is (2 << 3) | 2; WriteBytes
        // puts the byte count before the payload.
        output.WriteRawTag(18);
        output.WriteBytes(Bundle);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after the known fields, whatever their position was in the
        // input.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      // Mirrors InternalWriteTo: each present field costs one tag byte plus its encoded value. For
      // example, Type = TimeBundle (7) with a 3-byte Bundle gives (1 + 1) + (1 + 1 + 3) = 7 bytes,
      // the second term being tag, length prefix and payload.
      if (Type != global::Models.OfflineLock.MessageUnion.Types.MessageType.LockConfigBundle) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
      }
      if (Bundle.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Bundle);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MessageUnion other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can set Type but cannot reset it to
      // LockConfigBundle; to do that, assign the property directly.
      if (other.Type != global::Models.OfflineLock.MessageUnion.Types.MessageType.LockConfigBundle) {
        Type = other.Type;
      }
      if (other.Bundle.Length != 0) {
        // The payload is replaced, not appended to: a non-empty source Bundle overwrites the
        // current one whole.
        Bundle = other.Bundle;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Parsing is delegated to InternalMergeFrom; fields already set keep their values unless the
      // input carries them.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; if a field appears more than
      // once, its last value is kept.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not matched below is stored rather than rejected, including a known field
            // number sent with an unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The integer is cast without a range check, so an input value such as 20 leaves Type
            // holding an unnamed MessageType, and that value is written back unchanged.
            Type = (global::Models.OfflineLock.MessageUnion.Types.MessageType) input.ReadEnum();
            break;
          }
          case 18: {
            // Going through the setter keeps the non-null rule; ReadBytes yields a ByteString.
            Bundle = input.ReadBytes();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MessageUnion message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static partial class Types {
      /// <summary>
      /// Tells the receiver how to read Bundle. The numbers are what travel on the wire, so a
      /// member's number must stay fixed once messages exist. OriginalName keeps the schema
      /// spelling that JSON formatting shows.
      /// </summary>
      public enum MessageType {
        /// <summary>
        /// Value 0 doubles as the default for Type, so on the wire it cannot be told apart from a
        /// type that was never set.
        /// </summary>
        [pbr::OriginalName("LOCK_CONFIG_BUNDLE")] LockConfigBundle = 0,
        [pbr::OriginalName("BLACKLIST_BUNDLE")] BlacklistBundle = 1,
        [pbr::OriginalName("FIRMWARE_BUNDLE")] FirmwareBundle = 2,
        [pbr::OriginalName("REQUEST_BUNDLE")] RequestBundle = 3,
        [pbr::OriginalName("MPD_ROLL_KEYS_BUNDLE")] MpdRollKeysBundle = 4,
        [pbr::OriginalName("ACS_ROLL_KEYS_BUNDLE")] AcsRollKeysBundle = 5,
        [pbr::OriginalName("CARD_ROLL_KEYS_BUNDLE")] CardRollKeysBundle = 6,
        [pbr::OriginalName("TIME_BUNDLE")] TimeBundle = 7,
        [pbr::OriginalName("CALENDAR_BUNDLE")] CalendarBundle = 8,
        [pbr::OriginalName("DELETE_AUDITS")] DeleteAudits = 9,
        [pbr::OriginalName("SET_DOOR_CLOSED")] SetDoorClosed = 10,
        [pbr::OriginalName("TRIGGER_STIMULI")] TriggerStimuli = 11,
        [pbr::OriginalName("MC_ROLL_KEYS_BUNDLE")] McRollKeysBundle = 12,
        [pbr::OriginalName("MSG_CUSTOM_CARD_CONFIG")] MsgCustomCardConfig = 13,
      }
    }
    #endregion

  }


  /// <summary>
  /// Represents the lock's custom motor configuration,
  /// Every value excepted "rfu" explains if the configuration is activated or deactivated.
  /// </summary>
  public sealed partial class CustomMotorConfig : pb::IMessage<CustomMotorConfig>
      , pb::IBufferMessage
  {
    /// <summary>
    /// This parser works like MessageUnion's: the factory gives an empty CustomMotorConfig per
    /// parse.
    /// </summary>
    private static readonly pb::MessageParser<CustomMotorConfig> _parser = new pb::MessageParser<CustomMotorConfig>(() => new CustomMotorConfig());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<CustomMotorConfig> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 4 must match this message's position in OfflineLockReflection's descriptor, directly
      // after MessageUnion at index 3.
      get { return global::Models.OfflineLock.OfflineLockReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CustomMotorConfig() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CustomMotorConfig(CustomMotorConfig other) : this() {
      // All five fields are value types, so they are copied outright; only unknown fields need
      // cloning.
      enableCustomMotorConfig_ = other.enableCustomMotorConfig_;
      enableMotorRuntimeUnlockOffset_ = other.enableMotorRuntimeUnlockOffset_;
      enableCustomTemperatureCompensation_ = other.enableCustomTemperatureCompensation_;
      customTemperatureCompensation10X_ = other.customTemperatureCompensation10X_;
      rfu_ = other.rfu_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CustomMotorConfig Clone() {
      return new CustomMotorConfig(this);
    }

    /// <summary>Field number for the "enableCustomMotorConfig" field.</summary>
    public const int EnableCustomMotorConfigFieldNumber = 1;
    /// <summary>
    /// For this flag and the three after it, false is both the default and the value that is left
    /// off the wire.
    /// </summary>
    private bool enableCustomMotorConfig_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EnableCustomMotorConfig {
      get { return enableCustomMotorConfig_; }
      set {
        enableCustomMotorConfig_ = value;
      }
    }

    /// <summary>Field number for the "enableMotorRuntimeUnlockOffset" field.</summary>
    public const int EnableMotorRuntimeUnlockOffsetFieldNumber = 2;
    private bool enableMotorRuntimeUnlockOffset_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EnableMotorRuntimeUnlockOffset {
      get { return enableMotorRuntimeUnlockOffset_; }
      set {
        enableMotorRuntimeUnlockOffset_ = value;
      }
    }

    /// <summary>Field number for the "enableCustomTemperatureCompensation" field.</summary>
    public const int EnableCustomTemperatureCompensationFieldNumber = 3;
    private bool enableCustomTemperatureCompensation_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EnableCustomTemperatureCompensation {
      get { return enableCustomTemperatureCompensation_; }
      set {
        enableCustomTemperatureCompensation_ = value;
      }
    }

    /// <summary>Field number for the "customTemperatureCompensation10X" field.</summary>
    public const int CustomTemperatureCompensation10XFieldNumber = 4;
    /// <summary>
    /// This is a bool, and it is encoded, sized, merged and hashed exactly like the three flags
    /// before it.
    /// </summary>
    private bool customTemperatureCompensation10X_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool CustomTemperatureCompensation10X {
      get { return customTemperatureCompensation10X_; }
      set {
        customTemperatureCompensation10X_ = value;
      }
    }

    /// <summary>Field number for the "rfu" field.</summary>
    public const int RfuFieldNumber = 5;
    /// <summary>
    /// The default is 0; of this message's fields, it is the only one whose encoded size varies
    /// with its value.
    /// </summary>
    private uint rfu_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint Rfu {
      get { return rfu_; }
      set {
        rfu_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as CustomMotorConfig);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(CustomMotorConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the five fields in field-number order, then the unknown fields; the first
      // mismatch returns false.
      if (EnableCustomMotorConfig != other.EnableCustomMotorConfig) return false;
      if (EnableMotorRuntimeUnlockOffset != other.EnableMotorRuntimeUnlockOffset) return false;
      if (EnableCustomTemperatureCompensation != other.EnableCustomTemperatureCompensation) return false;
      if (CustomTemperatureCompensation10X != other.CustomTemperatureCompensation10X) return false;
      if (Rfu != other.Rfu) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only true flags and a non-zero Rfu change the hash, so default values leave it at 1 when
      // there are no unknown fields.
      if (EnableCustomMotorConfig != false) hash ^= EnableCustomMotorConfig.GetHashCode();
      if (EnableMotorRuntimeUnlockOffset != false) hash ^= EnableMotorRuntimeUnlockOffset.GetHashCode();
      if (EnableCustomTemperatureCompensation != false) hash ^= EnableCustomTemperatureCompensation.GetHashCode();
      if (CustomTemperatureCompensation10X != false) hash ^= CustomTemperatureCompensation10X.GetHashCode();
      if (Rfu != 0) hash ^= Rfu.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (EnableCustomMotorConfig != false) {
        // Tags 8, 16, 24 and 32 are fields 1 to 4 as varints, (n << 3) | 0; a true bool encodes as
        // the single byte 1.
        output.WriteRawTag(8);
        output.WriteBool(EnableCustomMotorConfig);
      }
      if (EnableMotorRuntimeUnlockOffset != false) {
        output.WriteRawTag(16);
        output.WriteBool(EnableMotorRuntimeUnlockOffset);
      }
      if (EnableCustomTemperatureCompensation != false) {
        output.WriteRawTag(24);
        output.WriteBool(EnableCustomTemperatureCompensation);
      }
      if (CustomTemperatureCompensation10X != false) {
        output.WriteRawTag(32);
        output.WriteBool(CustomTemperatureCompensation10X);
      }
      if (Rfu != 0) {
        // Tag 40 is field 5, also a varint, that is (5 << 3) | 0.
        output.WriteRawTag(40);
        output.WriteUInt32(Rfu);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (EnableCustomMotorConfig != false) {
        // A true flag is one tag byte plus one value byte, hence 1 + 1. For example,
        // EnableCustomMotorConfig = true and Rfu = 300 give 2 + (1 + 2) = 5 bytes, because 300
        // needs two 7-bit varint groups.
        size += 1 + 1;
      }
      if (EnableMotorRuntimeUnlockOffset != false) {
        size += 1 + 1;
      }
      if (EnableCustomTemperatureCompensation != false) {
        size += 1 + 1;
      }
      if (CustomTemperatureCompensation10X != false) {
        size += 1 + 1;
      }
      if (Rfu != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Rfu);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CustomMotorConfig other) {
      if (other == null) {
        return;
      }
      // As with MessageUnion, only true flags carry over, so a merge can turn a flag on but not
      // off; a source with all flags false and Rfu 0 changes only the unknown fields.
      if (other.EnableCustomMotorConfig != false) {
        EnableCustomMotorConfig = other.EnableCustomMotorConfig;
      }
      if (other.EnableMotorRuntimeUnlockOffset != false) {
        EnableMotorRuntimeUnlockOffset = other.EnableMotorRuntimeUnlockOffset;
      }
      if (other.EnableCustomTemperatureCompensation != false) {
        EnableCustomTemperatureCompensation = other.EnableCustomTemperatureCompensation;
      }
      if (other.CustomTemperatureCompensation10X != false) {
        CustomTemperatureCompensation10X = other.CustomTemperatureCompensation10X;
      }
      if (other.Rfu != 0) {
        Rfu = other.Rfu;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Same loop as MessageUnion: it reads tags until ReadTag returns 0, and a repeated field
      // keeps its last value.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Each case matches only the varint tag for its field; the same field number with
          // another wire type falls into the default branch above.
          case 8: {
            EnableCustomMotorConfig = input.ReadBool();
            break;
          }
          case 16: {
            EnableMotorRuntimeUnlockOffset = input.ReadBool();
            break;
          }
          case 24: {
            EnableCustomTemperatureCompensation = input.ReadBool();
            break;
          }
          case 32: {
            CustomTemperatureCompensation10X = input.ReadBool();
            break;
          }
          case 40: {
            // Rfu is read through its setter like every other field, so a later occurrence of tag
            // 40 in the same input overwrites this one.
            Rfu = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
