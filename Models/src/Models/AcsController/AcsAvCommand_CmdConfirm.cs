/*
 * Holds two protocol buffer messages: AvCommand, which carries eleven bool flags and three uint32
 * values, and AvResponse, which carries a single int32. Callers set properties and then serialize
 * through WriteTo or parse through Parser or MergeFrom. Both directions pass through the
 * IBufferMessage members InternalWriteTo and InternalMergeFrom, which only handle fields whose
 * value is not the default. Any field they do not recognise is kept in _unknownFields and written
 * back out, so it survives a round trip. Each message finds its reflection descriptor by position
 * in the shared AcsControllerReflection file descriptor.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsController {
#region Messages

/// <summary>
/// Wire form of the command: every property maps to one field number from 1 to 14, and a field left
/// at false or 0 is never written, so it is indistinguishable from an absent one.
/// </summary>
public sealed class AvCommand : pb::IMessage<AvCommand>, pb::IBufferMessage {
  /// <summary>
  /// One shared parser for all callers; its factory gives each parse a fresh empty AvCommand to
  /// merge into.
  /// </summary>
  private static readonly pb::MessageParser<AvCommand> _parser = new pb::MessageParser<AvCommand>(() => new AvCommand());
  /// <summary>
  /// Tags that InternalMergeFrom does not recognise are stored here, and InternalWriteTo re-emits
  /// them. It stays null until such a tag is read or merged in.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<AvCommand> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 29 must match this message's position in the file descriptor's message list. If
    // messages are reordered there, reflection and JSON formatting would describe the wrong type.
    get { return global::Models.AcsController.AcsControllerReflection.Descriptor.MessageTypes[29]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AvCommand() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AvCommand(AvCommand other) : this() {
    beep_ = other.beep_;
    red_ = other.red_;
    green_ = other.green_;
    blue_ = other.blue_;
    msOn_ = other.msOn_;
    msOff_ = other.msOff_;
    repeatCount_ = other.repeatCount_;
    boardReserved_ = other.boardReserved_;
    reader1_ = other.reader1_;
    reader2_ = other.reader2_;
    reader3_ = other.reader3_;
    reader4_ = other.reader4_;
    reader5_ = other.reader5_;
    reader6_ = other.reader6_;
    // Field values are plain value types, so assignment gives the copy independent state. The
    // unknown fields go through UnknownFieldSet.Clone, so the copy does not hold the same set
    // object.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AvCommand Clone() {
    // Goes through the copy constructor, so every field value and the unknown fields are carried
    // over.
    return new AvCommand(this);
  }

  /// <summary>Field number for the "beep" field.</summary>
  public const int BeepFieldNumber = 1;
  private bool beep_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Beep {
    get { return beep_; }
    set {
      beep_ = value;
    }
  }

  /// <summary>Field number for the "red" field.</summary>
  public const int RedFieldNumber = 2;
  private bool red_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Red {
    get { return red_; }
    set {
      red_ = value;
    }
  }

  /// <summary>Field number for the "green" field.</summary>
  public const int GreenFieldNumber = 3;
  private bool green_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Green {
    get { return green_; }
    set {
      green_ = value;
    }
  }

  /// <summary>Field number for the "blue" field.</summary>
  public const int BlueFieldNumber = 4;
  private bool blue_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Blue {
    get { return blue_; }
    set {
      blue_ = value;
    }
  }

  /// <summary>Field number for the "ms_on" field.</summary>
  public const int MsOnFieldNumber = 5;
  /// <summary>
  /// A uint32 is written as a varint, so its size on the wire depends on its value: 0 to 127 takes
  /// one byte, and 300 takes two.
  /// </summary>
  private uint msOn_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public uint MsOn {
    get { return msOn_; }
    set {
      msOn_ = value;
    }
  }

  /// <summary>Field number for the "ms_off" field.</summary>
  public const int MsOffFieldNumber = 6;
  private uint msOff_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public uint MsOff {
    get { return msOff_; }
    set {
      msOff_ = value;
    }
  }

  /// <summary>Field number for the "repeat_count" field.</summary>
  public const int RepeatCountFieldNumber = 7;
  private uint repeatCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public uint RepeatCount {
    get { return repeatCount_; }
    set {
      repeatCount_ = value;
    }
  }

  /// <summary>Field number for the "board_reserved" field.</summary>
  public const int BoardReservedFieldNumber = 8;
  private bool boardReserved_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool BoardReserved {
    get { return boardReserved_; }
    set {
      boardReserved_ = value;
    }
  }

  /// <summary>Field number for the "reader1" field.</summary>
  public const int Reader1FieldNumber = 9;
  private bool reader1_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reader1 {
    get { return reader1_; }
    set {
      reader1_ = value;
    }
  }

  /// <summary>Field number for the "reader2" field.</summary>
  public const int Reader2FieldNumber = 10;
  private bool reader2_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reader2 {
    get { return reader2_; }
    set {
      reader2_ = value;
    }
  }

  /// <summary>Field number for the "reader3" field.</summary>
  public const int Reader3FieldNumber = 11;
  private bool reader3_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reader3 {
    get { return reader3_; }
    set {
      reader3_ = value;
    }
  }

  /// <summary>Field number for the "reader4" field.</summary>
  public const int Reader4FieldNumber = 12;
  private bool reader4_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reader4 {
    get { return reader4_; }
    set {
      reader4_ = value;
    }
  }

  /// <summary>Field number for the "reader5" field.</summary>
  public const int Reader5FieldNumber = 13;
  private bool reader5_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reader5 {
    get { return reader5_; }
    set {
      reader5_ = value;
    }
  }

  /// <summary>Field number for the "reader6" field.</summary>
  public const int Reader6FieldNumber = 14;
  private bool reader6_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Reader6 {
    get { return reader6_; }
    set {
      reader6_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // The cast gives null for a non-AvCommand argument, and the typed overload then returns false.
    return Equals(other as AvCommand);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(AvCommand other) {
    // A null argument is never equal. The same reference is always equal, and that case skips the
    // field-by-field comparison.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Fields are compared in field-number order, and the first difference returns false.
    if (Beep != other.Beep) return false;
    if (Red != other.Red) return false;
    if (Green != other.Green) return false;
    if (Blue != other.Blue) return false;
    if (MsOn != other.MsOn) return false;
    if (MsOff != other.MsOff) return false;
    if (RepeatCount != other.RepeatCount) return false;
    if (BoardReserved != other.BoardReserved) return false;
    if (Reader1 != other.Reader1) return false;
    if (Reader2 != other.Reader2) return false;
    if (Reader3 != other.Reader3) return false;
    if (Reader4 != other.Reader4) return false;
    if (Reader5 != other.Reader5) return false;
    if (Reader6 != other.Reader6) return false;
    // Unknown fields count toward equality, so two messages with the same known values but
    // different unrecognised data are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each field that is not at its default. For example, with
    // only Beep set, true hashes to 1, so the result is 1 ^ 1 = 0.
    int hash = 1;
    if (Beep != false) hash ^= Beep.GetHashCode();
    if (Red != false) hash ^= Red.GetHashCode();
    if (Green != false) hash ^= Green.GetHashCode();
    if (Blue != false) hash ^= Blue.GetHashCode();
    // uint hash codes are the value itself, so MsOn = 5 contributes 5 to the XOR.
    if (MsOn != 0) hash ^= MsOn.GetHashCode();
    if (MsOff != 0) hash ^= MsOff.GetHashCode();
    if (RepeatCount != 0) hash ^= RepeatCount.GetHashCode();
    if (BoardReserved != false) hash ^= BoardReserved.GetHashCode();
    if (Reader1 != false) hash ^= Reader1.GetHashCode();
    if (Reader2 != false) hash ^= Reader2.GetHashCode();
    if (Reader3 != false) hash ^= Reader3.GetHashCode();
    if (Reader4 != false) hash ^= Reader4.GetHashCode();
    if (Reader5 != false) hash ^= Reader5.GetHashCode();
    if (Reader6 != false) hash ^= Reader6.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Produces JSON text for logs and debugging, built from the descriptor that Descriptor
    // returns.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage calls back into InternalWriteTo below, so all encoding logic lives there.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in ascending field-number order. A field at its default is skipped
    // entirely, and this must stay in step with CalculateSize.
    if (Beep != false) {
      // The raw tag is (field number << 3) | wire type. For Beep that is field 1 with varint type
      // 0, which gives 8, and each later field adds 8, up to 112 for Reader6.
      output.WriteRawTag(8);
      output.WriteBool(Beep);
    }
    if (Red != false) {
      output.WriteRawTag(16);
      output.WriteBool(Red);
    }
    if (Green != false) {
      output.WriteRawTag(24);
      output.WriteBool(Green);
    }
    if (Blue != false) {
      output.WriteRawTag(32);
      output.WriteBool(Blue);
    }
    if (MsOn != 0) {
      // MsOn is field 5 as a varint, so its tag is 5 << 3 = 40. The value follows as a varint of
      // one to five bytes.
      output.WriteRawTag(40);
      output.WriteUInt32(MsOn);
    }
    if (MsOff != 0) {
      output.WriteRawTag(48);
      output.WriteUInt32(MsOff);
    }
    if (RepeatCount != 0) {
      output.WriteRawTag(56);
      output.WriteUInt32(RepeatCount);
    }
    if (BoardReserved != false) {
      output.WriteRawTag(64);
      output.WriteBool(BoardReserved);
    }
    if (Reader1 != false) {
      output.WriteRawTag(72);
      output.WriteBool(Reader1);
    }
    if (Reader2 != false) {
      output.WriteRawTag(80);
      output.WriteBool(Reader2);
    }
    if (Reader3 != false) {
      output.WriteRawTag(88);
      output.WriteBool(Reader3);
    }
    if (Reader4 != false) {
      output.WriteRawTag(96);
      output.WriteBool(Reader4);
    }
    if (Reader5 != false) {
      output.WriteRawTag(104);
      output.WriteBool(Reader5);
    }
    if (Reader6 != false) {
      output.WriteRawTag(112);
      output.WriteBool(Reader6);
    }
    // Unknown fields go last, after all known fields, in the order they were read.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Must give exactly the byte count that InternalWriteTo emits. A change to one branch has to
    // be mirrored in the other.
    int size = 0;
    if (Beep != false) {
      // One byte for a tag below 128 plus one byte for the bool varint, so each true flag adds 2
      // bytes.
      size += 1 + 1;
    }
    if (Red != false) {
      size += 1 + 1;
    }
    if (Green != false) {
      size += 1 + 1;
    }
    if (Blue != false) {
      size += 1 + 1;
    }
    if (MsOn != 0) {
      // For example, MsOn = 300 adds 1 tag byte plus a 2-byte varint, for 3 bytes in all.
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MsOn);
    }
    if (MsOff != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MsOff);
    }
    if (RepeatCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RepeatCount);
    }
    if (BoardReserved != false) {
      size += 1 + 1;
    }
    if (Reader1 != false) {
      size += 1 + 1;
    }
    if (Reader2 != false) {
      size += 1 + 1;
    }
    if (Reader3 != false) {
      size += 1 + 1;
    }
    if (Reader4 != false) {
      size += 1 + 1;
    }
    if (Reader5 != false) {
      size += 1 + 1;
    }
    if (Reader6 != false) {
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(AvCommand other) {
    // Merging null leaves this message unchanged rather than throwing.
    if (other == null) {
      return;
    }
    // Only non-default values overwrite, so a merge can set a flag to true but can never clear one
    // back to false or reset a count to 0.
    if (other.Beep != false) {
      Beep = other.Beep;
    }
    if (other.Red != false) {
      Red = other.Red;
    }
    if (other.Green != false) {
      Green = other.Green;
    }
    if (other.Blue != false) {
      Blue = other.Blue;
    }
    if (other.MsOn != 0) {
      MsOn = other.MsOn;
    }
    if (other.MsOff != 0) {
      MsOff = other.MsOff;
    }
    if (other.RepeatCount != 0) {
      RepeatCount = other.RepeatCount;
    }
    if (other.BoardReserved != false) {
      BoardReserved = other.BoardReserved;
    }
    if (other.Reader1 != false) {
      Reader1 = other.Reader1;
    }
    if (other.Reader2 != false) {
      Reader2 = other.Reader2;
    }
    if (other.Reader3 != false) {
      Reader3 = other.Reader3;
    }
    if (other.Reader4 != false) {
      Reader4 = other.Reader4;
    }
    if (other.Reader5 != false) {
      Reader5 = other.Reader5;
    }
    if (other.Reader6 != false) {
      Reader6 = other.Reader6;
    }
    // Unknown fields from both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Parses from the stream into this instance through InternalMergeFrom, so values already set
    // stay unless the input carries those fields.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. If a tag appears twice, the
    // later value wins.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // A tag not listed below lands here and is kept. Because the tag includes the wire type,
          // a known field number arriving with an unexpected wire type also lands here.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Case labels are the same raw tags written by InternalWriteTo: field number times 8 for
        // varint fields.
        case 8: {
          Beep = input.ReadBool();
          break;
        }
        case 16: {
          Red = input.ReadBool();
          break;
        }
        case 24: {
          Green = input.ReadBool();
          break;
        }
        case 32: {
          Blue = input.ReadBool();
          break;
        }
        case 40: {
          // ReadUInt32 accepts any varint, so any 32-bit value, including 0, is taken as sent.
          MsOn = input.ReadUInt32();
          break;
        }
        case 48: {
          MsOff = input.ReadUInt32();
          break;
        }
        case 56: {
          RepeatCount = input.ReadUInt32();
          break;
        }
        case 64: {
          BoardReserved = input.ReadBool();
          break;
        }
        case 72: {
          Reader1 = input.ReadBool();
          break;
        }
        case 80: {
          Reader2 = input.ReadBool();
          break;
        }
        case 88: {
          Reader3 = input.ReadBool();
          break;
        }
        case 96: {
          Reader4 = input.ReadBool();
          break;
        }
        case 104: {
          Reader5 = input.ReadBool();
          break;
        }
        case 112: {
          // Tag 112 is field 14 (14 << 3), the last known field. Anything above this goes to the
          // default branch.
          Reader6 = input.ReadBool();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Reply message with a single int32 field, Reserved, as field 1. It follows the same write, parse
/// and merge rules as AvCommand.
/// </summary>
public sealed class AvResponse : pb::IMessage<AvResponse>, pb::IBufferMessage {
  private static readonly pb::MessageParser<AvResponse> _parser = new pb::MessageParser<AvResponse>(() => new AvResponse());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<AvResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 30 is the slot after AvCommand's 29 in the shared file descriptor's message list and
    // must follow that order.
    get { return global::Models.AcsController.AcsControllerReflection.Descriptor.MessageTypes[30]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AvResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AvResponse(AvResponse other) : this() {
    reserved_ = other.reserved_;
    // Unknown fields are cloned through UnknownFieldSet.Clone, just as the AvCommand copy
    // constructor does.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AvResponse Clone() {
    return new AvResponse(this);
  }

  /// <summary>Field number for the "reserved" field.</summary>
  public const int ReservedFieldNumber = 1;
  private int reserved_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int Reserved {
    get { return reserved_; }
    set {
      reserved_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as AvResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(AvResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Reserved is compared first, and then unknown fields must also match for the two replies to
    // be equal.
    if (Reserved != other.Reserved) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Reserved = 0 leaves the hash at 1 when there are no unknown fields.
    if (Reserved != 0) hash ^= Reserved.GetHashCode();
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
    if (Reserved != 0) {
      // Tag 8 is field 1 with varint wire type. A negative Reserved is still written, because only
      // 0 is skipped.
      output.WriteRawTag(8);
      output.WriteInt32(Reserved);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (Reserved != 0) {
      // ComputeInt32Size returns 1 to 5 bytes for non-negative values. A negative int32 is
      // sign-extended to 10 bytes, so Reserved = -1 adds 11.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Reserved);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(AvResponse other) {
    if (other == null) {
      return;
    }
    // As in AvCommand, a Reserved of 0 in other never overwrites a non-zero value here.
    if (other.Reserved != 0) {
      Reserved = other.Reserved;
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
    // Reads until ReadTag returns 0. A repeated tag 8 overwrites Reserved, and every other tag is
    // kept in _unknownFields.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          Reserved = input.ReadInt32();
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
