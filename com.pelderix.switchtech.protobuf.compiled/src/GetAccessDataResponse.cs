/*
 * Holds a response made of an optional result sub-message plus at most one of nine payload
 * sub-messages, and converts it to and from the protobuf binary wire format. The payloads share
 * one storage slot, `message_`, and a case marker, `messageCase_`. Every payload setter and
 * `ClearMessage` update the two together, so a getter returns a value only when the marker names
 * its own case. Reading goes through `Parser` or `MergeFrom(CodedInputStream)` into
 * `InternalMergeFrom`, which loops over tags. Writing goes through `WriteTo` into
 * `InternalWriteTo`, whose bytes must agree with `CalculateSize`, since the library uses that size
 * as the length prefix when this message is nested.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace com.pelderix.switchtech.protobuf.compiled {

#region Messages
public sealed class GetAccessDataResponse : pb::IMessage<GetAccessDataResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser whose factory gives each parse a fresh empty instance, which `InternalMergeFrom`
  /// then fills.
  /// </summary>
  private static readonly pb::MessageParser<GetAccessDataResponse> _parser = new pb::MessageParser<GetAccessDataResponse>(() => new GetAccessDataResponse());
  /// <summary>
  /// Stays null until an unrecognised tag is read or merged in. The null checks in the hash, write
  /// and size code rely on that.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<GetAccessDataResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Picks this type's descriptor by its position in the generated reflection class's message
    // list, so the index must stay aligned with that list.
    get { return global::com.pelderix.switchtech.protobuf.compiled.SwitchtechApiReflection.Descriptor.MessageTypes[54]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetAccessDataResponse() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetAccessDataResponse(GetAccessDataResponse other) : this() {
    // Deep copy: the result is cloned rather than shared, so later edits to the copy's
    // sub-messages do not reach the source.
    result_ = other.result_ != null ? other.result_.Clone() : null;
    // Only the active payload is cloned. Each setter turns null into the None case, so the
    // source's getter for its active case is non-null here and `Clone()` cannot hit a null.
    switch (other.MessageCase) {
      case MessageOneofCase.KeyData:
        KeyData = other.KeyData.Clone();
        break;
      case MessageOneofCase.KeyHolder:
        KeyHolder = other.KeyHolder.Clone();
        break;
      case MessageOneofCase.Privilege:
        Privilege = other.Privilege.Clone();
        break;
      case MessageOneofCase.Schedule:
        Schedule = other.Schedule.Clone();
        break;
      case MessageOneofCase.Space:
        Space = other.Space.Clone();
        break;
      case MessageOneofCase.Holiday:
        Holiday = other.Holiday.Clone();
        break;
      case MessageOneofCase.CardTemplate:
        CardTemplate = other.CardTemplate.Clone();
        break;
      case MessageOneofCase.CardFormat:
        CardFormat = other.CardFormat.Clone();
        break;
      case MessageOneofCase.CardLayout:
        CardLayout = other.CardLayout.Clone();
        break;
    }

    // Unknown fields are copied too, so a cloned message writes the same bytes as its source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public GetAccessDataResponse Clone() {
    // Delegates to the copy constructor, so the clone is as deep as that constructor makes it.
    return new GetAccessDataResponse(this);
  }

  /// <summary>Field number for the "result" field.</summary>
  public const int ResultFieldNumber = 1;
  /// <summary>
  /// Sits outside the shared payload slot, so it can be present together with any payload or with
  /// none.
  /// </summary>
  private global::com.pelderix.switchtech.protobuf.compiled.ResponseResult result_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.ResponseResult Result {
    get { return result_; }
    set {
      result_ = value;
    }
  }

  /// <summary>Field number for the "key_data" field.</summary>
  public const int KeyDataFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.KeyData KeyData {
    // A cast on a mismatched case would fail, so the getter checks the marker first and returns
    // null when another payload (or none) is active.
    get { return messageCase_ == MessageOneofCase.KeyData ? (global::com.pelderix.switchtech.protobuf.compiled.KeyData) message_ : null; }
    set {
      // Writes the shared slot, so setting this payload replaces whichever payload was held
      // before. Passing null also moves the marker to None, which clears the slot.
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.KeyData;
    }
  }

  /// <summary>Field number for the "key_holder" field.</summary>
  public const int KeyHolderFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.KeyHolder KeyHolder {
    get { return messageCase_ == MessageOneofCase.KeyHolder ? (global::com.pelderix.switchtech.protobuf.compiled.KeyHolder) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.KeyHolder;
    }
  }

  /// <summary>Field number for the "privilege" field.</summary>
  public const int PrivilegeFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.Privilege Privilege {
    get { return messageCase_ == MessageOneofCase.Privilege ? (global::com.pelderix.switchtech.protobuf.compiled.Privilege) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.Privilege;
    }
  }

  /// <summary>Field number for the "schedule" field.</summary>
  public const int ScheduleFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.Schedule Schedule {
    get { return messageCase_ == MessageOneofCase.Schedule ? (global::com.pelderix.switchtech.protobuf.compiled.Schedule) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.Schedule;
    }
  }

  /// <summary>Field number for the "space" field.</summary>
  public const int SpaceFieldNumber = 6;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.Space Space {
    get { return messageCase_ == MessageOneofCase.Space ? (global::com.pelderix.switchtech.protobuf.compiled.Space) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.Space;
    }
  }

  /// <summary>Field number for the "holiday" field.</summary>
  public const int HolidayFieldNumber = 7;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.Holiday Holiday {
    get { return messageCase_ == MessageOneofCase.Holiday ? (global::com.pelderix.switchtech.protobuf.compiled.Holiday) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.Holiday;
    }
  }

  /// <summary>Field number for the "card_template" field.</summary>
  public const int CardTemplateFieldNumber = 16;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.CardTemplate CardTemplate {
    get { return messageCase_ == MessageOneofCase.CardTemplate ? (global::com.pelderix.switchtech.protobuf.compiled.CardTemplate) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.CardTemplate;
    }
  }

  /// <summary>Field number for the "card_format" field.</summary>
  public const int CardFormatFieldNumber = 17;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.CardFormat CardFormat {
    get { return messageCase_ == MessageOneofCase.CardFormat ? (global::com.pelderix.switchtech.protobuf.compiled.CardFormat) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.CardFormat;
    }
  }

  /// <summary>Field number for the "card_layout" field.</summary>
  public const int CardLayoutFieldNumber = 18;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::com.pelderix.switchtech.protobuf.compiled.CardLayout CardLayout {
    get { return messageCase_ == MessageOneofCase.CardLayout ? (global::com.pelderix.switchtech.protobuf.compiled.CardLayout) message_ : null; }
    set {
      message_ = value;
      messageCase_ = value == null ? MessageOneofCase.None : MessageOneofCase.CardLayout;
    }
  }

  /// <summary>
  /// One slot for all nine payloads, typed as object; the getters' casts are correct only while
  /// `messageCase_` matches the stored type.
  /// </summary>
  private object message_;
  /// <summary>
  /// Starts at None, so a new message has no payload and every payload getter returns null.
  /// </summary>
  private MessageOneofCase messageCase_ = MessageOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public MessageOneofCase MessageCase {
    get { return messageCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void ClearMessage() {
    // Resets the marker and the slot together, which keeps the rule that None means an empty slot.
    messageCase_ = MessageOneofCase.None;
    message_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // A null argument, or an object of another type, becomes null through `as` and so compares
    // unequal.
    return Equals(other as GetAccessDataResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(GetAccessDataResponse other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // `object.Equals` treats two nulls as equal, so an absent result on both sides passes.
    // Non-null results are compared through their own `Equals`.
    if (!object.Equals(Result, other.Result)) return false;
    // For an inactive case the getter returns null on a side. Example: if this holds `KeyData` and
    // the other holds `Space`, this line compares a value with null and returns false.
    if (!object.Equals(KeyData, other.KeyData)) return false;
    if (!object.Equals(KeyHolder, other.KeyHolder)) return false;
    if (!object.Equals(Privilege, other.Privilege)) return false;
    if (!object.Equals(Schedule, other.Schedule)) return false;
    if (!object.Equals(Space, other.Space)) return false;
    if (!object.Equals(Holiday, other.Holiday)) return false;
    if (!object.Equals(CardTemplate, other.CardTemplate)) return false;
    if (!object.Equals(CardFormat, other.CardFormat)) return false;
    if (!object.Equals(CardLayout, other.CardLayout)) return false;
    // Checked separately so that two messages with no payload, or with equal payload values, still
    // need the same active case to be equal.
    if (MessageCase != other.MessageCase) return false;
    // Unknown fields take part in equality, so two messages whose known fields match can still
    // differ here.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Each present part is folded in with XOR. Absent parts add nothing, so equal messages hash
    // the same, which matches `Equals`.
    if (result_ != null) hash ^= Result.GetHashCode();
    if (messageCase_ == MessageOneofCase.KeyData) hash ^= KeyData.GetHashCode();
    if (messageCase_ == MessageOneofCase.KeyHolder) hash ^= KeyHolder.GetHashCode();
    if (messageCase_ == MessageOneofCase.Privilege) hash ^= Privilege.GetHashCode();
    if (messageCase_ == MessageOneofCase.Schedule) hash ^= Schedule.GetHashCode();
    if (messageCase_ == MessageOneofCase.Space) hash ^= Space.GetHashCode();
    if (messageCase_ == MessageOneofCase.Holiday) hash ^= Holiday.GetHashCode();
    if (messageCase_ == MessageOneofCase.CardTemplate) hash ^= CardTemplate.GetHashCode();
    if (messageCase_ == MessageOneofCase.CardFormat) hash ^= CardFormat.GetHashCode();
    if (messageCase_ == MessageOneofCase.CardLayout) hash ^= CardLayout.GetHashCode();
    // Folds in the case number as well. Example: an empty message has `hash` 1, and 1 XOR 0 leaves
    // it at 1.
    hash ^= (int) messageCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Returns the library's diagnostic JSON text, meant for logs and debugging rather than for
    // exchanging data.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // The library call routes back into `InternalWriteTo` through the buffer interface. Encoding
    // logic therefore belongs there, not here.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in field-number order. Each tag is the field number shifted left three
    // bits, with wire type 2 (length-delimited) in the low bits. Example: field 1 gives 1×8+2 =
    // 10.
    if (result_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(Result);
    }
    // Only the active payload is written, so the output never holds two payload fields. Example:
    // field 2 gives tag 2×8+2 = 18.
    if (messageCase_ == MessageOneofCase.KeyData) {
      output.WriteRawTag(18);
      output.WriteMessage(KeyData);
    }
    if (messageCase_ == MessageOneofCase.KeyHolder) {
      output.WriteRawTag(26);
      output.WriteMessage(KeyHolder);
    }
    if (messageCase_ == MessageOneofCase.Privilege) {
      output.WriteRawTag(34);
      output.WriteMessage(Privilege);
    }
    if (messageCase_ == MessageOneofCase.Schedule) {
      output.WriteRawTag(42);
      output.WriteMessage(Schedule);
    }
    if (messageCase_ == MessageOneofCase.Space) {
      output.WriteRawTag(50);
      output.WriteMessage(Space);
    }
    if (messageCase_ == MessageOneofCase.Holiday) {
      output.WriteRawTag(58);
      output.WriteMessage(Holiday);
    }
    if (messageCase_ == MessageOneofCase.CardTemplate) {
      // Field 16 gives tag 16×8+2 = 130. That is above 127, so it is written as a two-byte varint:
      // 130 (low seven bits 2, plus the continuation bit) followed by 1.
      output.WriteRawTag(130, 1);
      output.WriteMessage(CardTemplate);
    }
    if (messageCase_ == MessageOneofCase.CardFormat) {
      output.WriteRawTag(138, 1);
      output.WriteMessage(CardFormat);
    }
    if (messageCase_ == MessageOneofCase.CardLayout) {
      output.WriteRawTag(146, 1);
      output.WriteMessage(CardLayout);
    }
    // Unknown fields captured while parsing are written back after the known ones, so data this
    // type cannot interpret survives a read-write round trip.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Must match the bytes `InternalWriteTo` produces field for field; any field added to one
    // method needs the same change in the other.
    int size = 0;
    if (result_ != null) {
      // One byte for the tag (10 fits in seven bits) plus the message size from the library, which
      // includes its own length prefix.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Result);
    }
    if (messageCase_ == MessageOneofCase.KeyData) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(KeyData);
    }
    if (messageCase_ == MessageOneofCase.KeyHolder) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(KeyHolder);
    }
    if (messageCase_ == MessageOneofCase.Privilege) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Privilege);
    }
    if (messageCase_ == MessageOneofCase.Schedule) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Schedule);
    }
    if (messageCase_ == MessageOneofCase.Space) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Space);
    }
    if (messageCase_ == MessageOneofCase.Holiday) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Holiday);
    }
    if (messageCase_ == MessageOneofCase.CardTemplate) {
      // Two bytes for the tag, because tags 130, 138 and 146 each need a two-byte varint, as in
      // `InternalWriteTo`.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(CardTemplate);
    }
    if (messageCase_ == MessageOneofCase.CardFormat) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(CardFormat);
    }
    if (messageCase_ == MessageOneofCase.CardLayout) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(CardLayout);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(GetAccessDataResponse other) {
    // Merging from null leaves this message unchanged instead of throwing.
    if (other == null) {
      return;
    }
    if (other.result_ != null) {
      // An absent local result is created empty first, so the merge below copies the other's
      // fields into it. When it already exists, fields are merged into it.
      if (result_ == null) {
        Result = new global::com.pelderix.switchtech.protobuf.compiled.ResponseResult();
      }
      Result.MergeFrom(other.Result);
    }
    // When this message holds a different case, the getter below returns null. A new instance is
    // then set, which replaces the old payload, and the other's payload is merged into it. Only a
    // matching case merges field by field.
    switch (other.MessageCase) {
      case MessageOneofCase.KeyData:
        if (KeyData == null) {
          KeyData = new global::com.pelderix.switchtech.protobuf.compiled.KeyData();
        }
        KeyData.MergeFrom(other.KeyData);
        break;
      case MessageOneofCase.KeyHolder:
        if (KeyHolder == null) {
          KeyHolder = new global::com.pelderix.switchtech.protobuf.compiled.KeyHolder();
        }
        KeyHolder.MergeFrom(other.KeyHolder);
        break;
      case MessageOneofCase.Privilege:
        if (Privilege == null) {
          Privilege = new global::com.pelderix.switchtech.protobuf.compiled.Privilege();
        }
        Privilege.MergeFrom(other.Privilege);
        break;
      case MessageOneofCase.Schedule:
        if (Schedule == null) {
          Schedule = new global::com.pelderix.switchtech.protobuf.compiled.Schedule();
        }
        Schedule.MergeFrom(other.Schedule);
        break;
      case MessageOneofCase.Space:
        if (Space == null) {
          Space = new global::com.pelderix.switchtech.protobuf.compiled.Space();
        }
        Space.MergeFrom(other.Space);
        break;
      case MessageOneofCase.Holiday:
        if (Holiday == null) {
          Holiday = new global::com.pelderix.switchtech.protobuf.compiled.Holiday();
        }
        Holiday.MergeFrom(other.Holiday);
        break;
      case MessageOneofCase.CardTemplate:
        if (CardTemplate == null) {
          CardTemplate = new global::com.pelderix.switchtech.protobuf.compiled.CardTemplate();
        }
        CardTemplate.MergeFrom(other.CardTemplate);
        break;
      case MessageOneofCase.CardFormat:
        if (CardFormat == null) {
          CardFormat = new global::com.pelderix.switchtech.protobuf.compiled.CardFormat();
        }
        CardFormat.MergeFrom(other.CardFormat);
        break;
      case MessageOneofCase.CardLayout:
        if (CardLayout == null) {
          CardLayout = new global::com.pelderix.switchtech.protobuf.compiled.CardLayout();
        }
        CardLayout.MergeFrom(other.CardLayout);
        break;
    }

    // Unknown fields from both sides are combined through the library helper, which also handles
    // either side being null.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // The library routes parsing back into `InternalMergeFrom`. Because it merges, reading into a
    // non-empty message combines the input with existing data.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // A tag of zero means the end of the input, so the loop reads fields until the data runs out.
    // Fields may come in any order or repeat.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unrecognised tags are kept, not dropped, so they can be written out again unchanged.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // A repeated result field is read into the existing object, so its occurrences merge
          // instead of the last one replacing the earlier ones.
          if (result_ == null) {
            Result = new global::com.pelderix.switchtech.protobuf.compiled.ResponseResult();
          }
          input.ReadMessage(Result);
          break;
        }
        case 18: {
          // Reads into a new instance and assigns it only after the read finishes. The shared slot
          // therefore never holds a half-read payload of a different type.
          global::com.pelderix.switchtech.protobuf.compiled.KeyData subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.KeyData();
          // When the same payload already appeared earlier in the input, its data is copied in
          // first, so repeated occurrences merge. Example: two `KeyData` fields in the input end
          // up merged into one. A different earlier payload is not copied and is replaced by the
          // assignment below.
          if (messageCase_ == MessageOneofCase.KeyData) {
            subBuilder.MergeFrom(KeyData);
          }
          input.ReadMessage(subBuilder);
          // Assigning through the setter also moves the marker to this case, so the last payload
          // field in the input decides which case is active.
          KeyData = subBuilder;
          break;
        }
        case 26: {
          global::com.pelderix.switchtech.protobuf.compiled.KeyHolder subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.KeyHolder();
          if (messageCase_ == MessageOneofCase.KeyHolder) {
            subBuilder.MergeFrom(KeyHolder);
          }
          input.ReadMessage(subBuilder);
          KeyHolder = subBuilder;
          break;
        }
        case 34: {
          global::com.pelderix.switchtech.protobuf.compiled.Privilege subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.Privilege();
          if (messageCase_ == MessageOneofCase.Privilege) {
            subBuilder.MergeFrom(Privilege);
          }
          input.ReadMessage(subBuilder);
          Privilege = subBuilder;
          break;
        }
        case 42: {
          global::com.pelderix.switchtech.protobuf.compiled.Schedule subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.Schedule();
          if (messageCase_ == MessageOneofCase.Schedule) {
            subBuilder.MergeFrom(Schedule);
          }
          input.ReadMessage(subBuilder);
          Schedule = subBuilder;
          break;
        }
        case 50: {
          global::com.pelderix.switchtech.protobuf.compiled.Space subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.Space();
          if (messageCase_ == MessageOneofCase.Space) {
            subBuilder.MergeFrom(Space);
          }
          input.ReadMessage(subBuilder);
          Space = subBuilder;
          break;
        }
        case 58: {
          global::com.pelderix.switchtech.protobuf.compiled.Holiday subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.Holiday();
          if (messageCase_ == MessageOneofCase.Holiday) {
            subBuilder.MergeFrom(Holiday);
          }
          input.ReadMessage(subBuilder);
          Holiday = subBuilder;
          break;
        }
        // The two tag bytes 130 and 1 decode to the single value 130, which is what `ReadTag`
        // returns. So this case matches field 16, and 138 and 146 below match fields 17 and 18.
        case 130: {
          global::com.pelderix.switchtech.protobuf.compiled.CardTemplate subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.CardTemplate();
          if (messageCase_ == MessageOneofCase.CardTemplate) {
            subBuilder.MergeFrom(CardTemplate);
          }
          input.ReadMessage(subBuilder);
          CardTemplate = subBuilder;
          break;
        }
        case 138: {
          global::com.pelderix.switchtech.protobuf.compiled.CardFormat subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.CardFormat();
          if (messageCase_ == MessageOneofCase.CardFormat) {
            subBuilder.MergeFrom(CardFormat);
          }
          input.ReadMessage(subBuilder);
          CardFormat = subBuilder;
          break;
        }
        case 146: {
          global::com.pelderix.switchtech.protobuf.compiled.CardLayout subBuilder = new global::com.pelderix.switchtech.protobuf.compiled.CardLayout();
          if (messageCase_ == MessageOneofCase.CardLayout) {
            subBuilder.MergeFrom(CardLayout);
          }
          input.ReadMessage(subBuilder);
          CardLayout = subBuilder;
          break;
        }
      }
    }
  }

  /// <summary>
  /// Each member's value equals the field number of its payload, and None is zero. The result field
  /// is outside the shared slot, so it has no member here.
  /// </summary>
  public enum MessageOneofCase {
    None = 0,
    KeyData = 2,
    KeyHolder = 3,
    Privilege = 4,
    Schedule = 5,
    Space = 6,
    Holiday = 7,
    CardTemplate = 16,
    CardFormat = 17,
    CardLayout = 18,
  }

}

#endregion

}

#endregion Designer generated code
