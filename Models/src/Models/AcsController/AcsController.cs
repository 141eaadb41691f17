/*
 * Two protocol buffer message types for lock traffic. LockMessage holds an address string, a list
 * of byte payloads, key and uuid bytes, an encryption flag, a message type and a list of Key
 * messages. LockMessageResponse holds an address, a status and a uuid. Each class reads the wire
 * format in InternalMergeFrom and writes it in InternalWriteTo, and the public
 * MergeFrom(CodedInputStream) and WriteTo methods pass through to these. Fields at their default
 * value are skipped when writing, sizing, hashing and merging, so a default field and an absent
 * field look the same. Fields with unrecognised tags are kept in _unknownFields and written back
 * after the known ones.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Models.AcsController {

  /// <summary>
  /// A lock message can store 0 or more encoded protof
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class LockMessage : pb::IMessage<LockMessage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One static parser serves every parse; its factory supplies an empty LockMessage, which
    /// InternalMergeFrom then fills.
    /// </summary>
    private static readonly pb::MessageParser<LockMessage> _parser = new pb::MessageParser<LockMessage>(() => new LockMessage());
    /// <summary>
    /// Holds fields whose tags InternalMergeFrom does not recognise; it is null while no such field
    /// has been seen, and every use here checks for null or passes it to a null-tolerant library
    /// call.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<LockMessage> Parser { get { return _parser; } }

    /// <summary>
    /// Index 16 selects this message from the message types of the AcsControllerReflection file
    /// descriptor; the index must match this message's position there, or reflection and JSON
    /// formatting would read the wrong field layout.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Models.AcsController.AcsControllerReflection.Descriptor.MessageTypes[16]; }
    }

    /// <summary>
    /// The explicit interface member returns the same static descriptor, so code holding only an
    /// IMessage can reach it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }


    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static class Types {
      /// <summary>
      /// LmGeneric is 0, the default, so a message of that type carries no field 6 on the wire; the
      /// other values are written as varints.
      /// </summary>
      public enum LockMessageType {
        [pbr::OriginalName("LM_GENERIC")] LmGeneric = 0,
        [pbr::OriginalName("LM_STIMULI")] LmStimuli = 1,
        [pbr::OriginalName("LM_LOCK_CONFIG")] LmLockConfig = 2,
        [pbr::OriginalName("LM_REQUEST_AUDITS")] LmRequestAudits = 3,
        [pbr::OriginalName("LM_FIRMWARE")] LmFirmware = 4,
      }

    }
    #endregion

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LockMessage() {
    }

    /// <summary>
    /// Strings and ByteStrings are immutable, so they are shared by reference, while both repeated
    /// fields are cloned, so adding to one copy's list leaves the other copy's list untouched.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LockMessage(LockMessage other) : this() {
      bluetoothAddress_ = other.bluetoothAddress_;
      messageUnions_ = other.messageUnions_.Clone();
      key_ = other.key_;
      uuid_ = other.uuid_;
      needsTransportEncryption_ = other.needsTransportEncryption_;
      lockMessageType_ = other.lockMessageType_;
      bleKeys_ = other.bleKeys_.Clone();
      // Unrecognised fields are copied as well, so they survive Clone and are written again by the
      // copy.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LockMessage Clone() {
      return new LockMessage(this);
    }

    /// <summary>Field number for the "bluetooth_address" field.</summary>
    public const int BluetoothAddressFieldNumber = 1;
    /// <summary>
    /// Defaults to the empty string and the setter rejects null through CheckNotNull, so the Length
    /// checks elsewhere never meet a null.
    /// </summary>
    private string bluetoothAddress_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string BluetoothAddress {
      get { return bluetoothAddress_; }
      set {
        bluetoothAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "message_unions" field.</summary>
    public const int MessageUnionsFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 shifted left by three (16) plus wire type 2 for length-delimited data;
    /// each payload is written as its own tag, length and bytes entry.
    /// </summary>
    private static readonly pb::FieldCodec<pb::ByteString> _repeated_messageUnions_codec
        = pb::FieldCodec.ForBytes(18);
    /// <summary>
    /// Read-only and never replaced: callers edit the list in place, and the copy constructor,
    /// MergeFrom and parsing all rely on it existing from construction.
    /// </summary>
    private readonly pbc::RepeatedField<pb::ByteString> messageUnions_ = new pbc::RepeatedField<pb::ByteString>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<pb::ByteString> MessageUnions {
      get { return messageUnions_; }
    }

    /// <summary>Field number for the "key" field.</summary>
    public const int KeyFieldNumber = 3;
    /// <summary>
    /// Empty by default; an empty key is treated as unset and is never written.
    /// </summary>
    private pb::ByteString key_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Key {
      get { return key_; }
      set {
        key_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "uuid" field.</summary>
    public const int UuidFieldNumber = 4;
    private pb::ByteString uuid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Uuid {
      get { return uuid_; }
      set {
        uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "needs_transport_encryption" field.</summary>
    public const int NeedsTransportEncryptionFieldNumber = 5;
    /// <summary>
    /// False is the default and is not written; only true adds two bytes, the tag 40 and the value
    /// 1.
    /// </summary>
    private bool needsTransportEncryption_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool NeedsTransportEncryption {
      get { return needsTransportEncryption_; }
      set {
        needsTransportEncryption_ = value;
      }
    }

    /// <summary>Field number for the "lock_message_type" field.</summary>
    public const int LockMessageTypeFieldNumber = 6;
    private global::Models.AcsController.LockMessage.Types.LockMessageType lockMessageType_ = global::Models.AcsController.LockMessage.Types.LockMessageType.LmGeneric;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsController.LockMessage.Types.LockMessageType LockMessageType {
      get { return lockMessageType_; }
      set {
        lockMessageType_ = value;
      }
    }

    /// <summary>Field number for the "ble_keys" field.</summary>
    public const int BleKeysFieldNumber = 7;
    /// <summary>
    /// Tag 58 is field 7 shifted left by three (56) plus wire type 2; each Key is written as a
    /// length-prefixed embedded message and read back with Key.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Models.Shared.Key> _repeated_bleKeys_codec
        = pb::FieldCodec.ForMessage(58, global::Models.Shared.Key.Parser);
    private readonly pbc::RepeatedField<global::Models.Shared.Key> bleKeys_ = new pbc::RepeatedField<global::Models.Shared.Key>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::Models.Shared.Key> BleKeys {
      get { return bleKeys_; }
    }

    /// <summary>
    /// Any object that is not a LockMessage becomes null through the as cast, so it compares
    /// unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as LockMessage);
    }

    /// <summary>
    /// Compares field by field and stops at the first difference; repeated fields must match
    /// element by element in the same order, and the unknown fields must match too.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(LockMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (BluetoothAddress != other.BluetoothAddress) return false;
      if(!messageUnions_.Equals(other.messageUnions_)) return false;
      if (Key != other.Key) return false;
      if (Uuid != other.Uuid) return false;
      if (NeedsTransportEncryption != other.NeedsTransportEncryption) return false;
      if (LockMessageType != other.LockMessageType) return false;
      if(!bleKeys_.Equals(other.bleKeys_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of each scalar field that differs from its default, both
    /// lists always, and the unknown fields if present, so messages that Equals calls equal get the
    /// same hash.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (BluetoothAddress.Length != 0) hash ^= BluetoothAddress.GetHashCode();
      hash ^= messageUnions_.GetHashCode();
      if (Key.Length != 0) hash ^= Key.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
      if (NeedsTransportEncryption != false) hash ^= NeedsTransportEncryption.GetHashCode();
      if (LockMessageType != global::Models.AcsController.LockMessage.Types.LockMessageType.LmGeneric) hash ^= LockMessageType.GetHashCode();
      hash ^= bleKeys_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Produces the JSON diagnostic form of the message, used for logging and debugging.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// WriteRawMessage leads to InternalWriteTo below, which performs the actual encoding.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes fields in field-number order, each preceded by its fixed tag byte; for example, an
    /// address "AB" goes out as 10, then length 2, then the two bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (BluetoothAddress.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(BluetoothAddress);
      }
      // Written without a guard: an empty list writes nothing, while every element, even an empty
      // payload, gets its own tag-18 entry.
      messageUnions_.WriteTo(ref output, _repeated_messageUnions_codec);
      if (Key.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(Key);
      }
      if (Uuid.Length != 0) {
        output.WriteRawTag(34);
        output.WriteBytes(Uuid);
      }
      if (NeedsTransportEncryption != false) {
        output.WriteRawTag(40);
        output.WriteBool(NeedsTransportEncryption);
      }
      // Written as a varint after tag 48, which is field 6 shifted left by three plus wire type 0.
      if (LockMessageType != global::Models.AcsController.LockMessage.Types.LockMessageType.LmGeneric) {
        output.WriteRawTag(48);
        output.WriteEnum((int) LockMessageType);
      }
      bleKeys_.WriteTo(ref output, _repeated_bleKeys_codec);
      // Unrecognised fields go last, after every known field.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must add up exactly what InternalWriteTo emits. Every field number here is below 16, so each
    /// tag costs one byte. For example, address "AB" costs 1 + (1 length byte + 2) = 4.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (BluetoothAddress.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(BluetoothAddress);
      }
      size += messageUnions_.CalculateSize(_repeated_messageUnions_codec);
      if (Key.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Key);
      }
      if (Uuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
      }
      if (NeedsTransportEncryption != false) {
        // One tag byte plus one byte for the encoded true.
        size += 1 + 1;
      }
      if (LockMessageType != global::Models.AcsController.LockMessage.Types.LockMessageType.LmGeneric) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) LockMessageType);
      }
      size += bleKeys_.CalculateSize(_repeated_bleKeys_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Non-default scalars in other overwrite this message's values, defaults in other leave
    /// existing values alone, and repeated fields are appended rather than replaced; merging a
    /// message with two payloads into one with one payload leaves three.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(LockMessage other) {
      // A null source is ignored, so merging null changes nothing.
      if (other == null) {
        return;
      }
      if (other.BluetoothAddress.Length != 0) {
        BluetoothAddress = other.BluetoothAddress;
      }
      messageUnions_.Add(other.messageUnions_);
      if (other.Key.Length != 0) {
        Key = other.Key;
      }
      if (other.Uuid.Length != 0) {
        Uuid = other.Uuid;
      }
      if (other.NeedsTransportEncryption != false) {
        NeedsTransportEncryption = other.NeedsTransportEncryption;
      }
      if (other.LockMessageType != global::Models.AcsController.LockMessage.Types.LockMessageType.LmGeneric) {
        LockMessageType = other.LockMessageType;
      }
      bleKeys_.Add(other.bleKeys_);
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads until the input ends; fields already set stay unless the input carries new values for
    /// them, following the same rules as MergeFrom(LockMessage).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// ReadTag returns 0 at the end of input, which ends the loop. Each case matches a full tag
    /// (field number times 8 plus wire type), so a known field number arriving with another wire
    /// type falls to default and is kept as an unknown field.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are stored, not dropped, so parsing and then writing keeps fields
            // not declared here.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If a field appears more than once, the last value read replaces the earlier ones.
            BluetoothAddress = input.ReadString();
            break;
          }
          case 18: {
            // Each tag-18 entry appends one payload, so repeated entries build up in arrival
            // order.
            messageUnions_.AddEntriesFrom(ref input, _repeated_messageUnions_codec);
            break;
          }
          case 26: {
            Key = input.ReadBytes();
            break;
          }
          case 34: {
            Uuid = input.ReadBytes();
            break;
          }
          case 40: {
            NeedsTransportEncryption = input.ReadBool();
            break;
          }
          case 48: {
            // The int is cast with no range check, so a number outside the listed names, such as
            // 9, is stored as it is and written back unchanged.
            LockMessageType = (global::Models.AcsController.LockMessage.Types.LockMessageType) input.ReadEnum();
            break;
          }
          case 58: {
            // Each tag-58 entry is parsed into a new Key and appended.
            bleKeys_.AddEntriesFrom(ref input, _repeated_bleKeys_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds an address, a Response status and a uuid. It follows the same default-skipping, merging
  /// and unknown-field rules as LockMessage but has no repeated fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  public sealed class LockMessageResponse : pb::IMessage<LockMessageResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One static parser serves every parse; its factory supplies an empty LockMessageResponse to
    /// fill.
    /// </summary>
    private static readonly pb::MessageParser<LockMessageResponse> _parser = new pb::MessageParser<LockMessageResponse>(() => new LockMessageResponse());
    /// <summary>
    /// Null until an unrecognised tag is read or merged in.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<LockMessageResponse> Parser { get { return _parser; } }

    /// <summary>
    /// Index 17 must match this message's position among the file descriptor's message types.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Models.AcsController.AcsControllerReflection.Descriptor.MessageTypes[17]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }


    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static class Types {
      /// <summary>
      /// Undefined is 0, the default, so a reply whose status was never set carries no field 2 and
      /// reads back as Undefined.
      /// </summary>
      public enum Response {
        [pbr::OriginalName("UNDEFINED")] Undefined = 0,
        /// <summary>
        /// the lock successfully processed the message
        /// </summary>
        [pbr::OriginalName("SUCCESS")] Success = 1,
        /// <summary>
        /// the lock encountered an error processing the message
        /// </summary>
        [pbr::OriginalName("FAILURE")] Failure = 2,
      }

    }
    #endregion

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LockMessageResponse() {
    }

    /// <summary>
    /// Every field is either immutable or a value type, so copying the references gives an
    /// independent message; only the unknown fields are cloned.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LockMessageResponse(LockMessageResponse other) : this() {
      bluetoothAddress_ = other.bluetoothAddress_;
      response_ = other.response_;
      uuid_ = other.uuid_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LockMessageResponse Clone() {
      return new LockMessageResponse(this);
    }

    /// <summary>Field number for the "bluetooth_address" field.</summary>
    public const int BluetoothAddressFieldNumber = 1;
    private string bluetoothAddress_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string BluetoothAddress {
      get { return bluetoothAddress_; }
      set {
        bluetoothAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "response" field.</summary>
    public const int ResponseFieldNumber = 2;
    /// <summary>
    /// Starts as Undefined until a status is set or parsed.
    /// </summary>
    private global::Models.AcsController.LockMessageResponse.Types.Response response_ = global::Models.AcsController.LockMessageResponse.Types.Response.Undefined;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsController.LockMessageResponse.Types.Response Response {
      get { return response_; }
      set {
        response_ = value;
      }
    }

    /// <summary>Field number for the "uuid" field.</summary>
    public const int UuidFieldNumber = 3;
    private pb::ByteString uuid_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString Uuid {
      get { return uuid_; }
      set {
        uuid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as LockMessageResponse);
    }

    /// <summary>
    /// Compares address, status, uuid and unknown fields in turn and returns false at the first
    /// mismatch.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(LockMessageResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (BluetoothAddress != other.BluetoothAddress) return false;
      if (Response != other.Response) return false;
      if (Uuid != other.Uuid) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Only non-default fields add to the hash, which keeps it consistent with Equals.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (BluetoothAddress.Length != 0) hash ^= BluetoothAddress.GetHashCode();
      if (Response != global::Models.AcsController.LockMessageResponse.Types.Response.Undefined) hash ^= Response.GetHashCode();
      if (Uuid.Length != 0) hash ^= Uuid.GetHashCode();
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

    /// <summary>
    /// Tag 16 is field 2 shifted left by three plus wire type 0, so a Failure status goes out as
    /// the bytes 16, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (BluetoothAddress.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(BluetoothAddress);
      }
      if (Response != global::Models.AcsController.LockMessageResponse.Types.Response.Undefined) {
        output.WriteRawTag(16);
        output.WriteEnum((int) Response);
      }
      if (Uuid.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(Uuid);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// A status of Success adds 1 tag byte plus 1 varint byte, for 2 bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (BluetoothAddress.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(BluetoothAddress);
      }
      if (Response != global::Models.AcsController.LockMessageResponse.Types.Response.Undefined) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Response);
      }
      if (Uuid.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Uuid);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// With no repeated fields, merging only overwrites values that are non-default in other.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(LockMessageResponse other) {
      if (other == null) {
        return;
      }
      if (other.BluetoothAddress.Length != 0) {
        BluetoothAddress = other.BluetoothAddress;
      }
      if (other.Response != global::Models.AcsController.LockMessageResponse.Types.Response.Undefined) {
        Response = other.Response;
      }
      if (other.Uuid.Length != 0) {
        Uuid = other.Uuid;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Same loop as in LockMessage: it reads until ReadTag returns 0 and keeps unmatched tags as
    /// unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            BluetoothAddress = input.ReadString();
            break;
          }
          case 16: {
            // A status number outside the listed names is kept as it is, without a range check.
            Response = (global::Models.AcsController.LockMessageResponse.Types.Response) input.ReadEnum();
            break;
          }
          case 26: {
            Uuid = input.ReadBytes();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
