/*
 * Defines a protocol buffer request with an integer site id, an optional sub-message of added or
 * changed records, and a list of delete entries that each name one record id of one kind. Output
 * goes from WriteTo into the buffer-based InternalWriteTo, which writes fields in ascending
 * field-number order. A parent message uses CalculateSize to write this message's length prefix
 * before those bytes, so the two must agree. Input goes from MergeFrom(CodedInputStream) into
 * InternalMergeFrom, which loops over wire tags and sends each one to its field. The nested
 * updates type holds nine repeated record lists. The nested delete type keeps at most one id in a
 * shared object slot, tagged by a case enum, and every type keeps unrecognised fields so they
 * survive a read-then-write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace com.pelderix.switchtech.protobuf.compiled {

  public sealed partial class UpdateAccessDataRequest : pb::IMessage<UpdateAccessDataRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Every caller of Parser shares this one parser. Its factory lambda gives each parse a fresh,
    /// empty instance for InternalMergeFrom to fill, so parsed messages never share field state.
    /// </summary>
    private static readonly pb::MessageParser<UpdateAccessDataRequest> _parser = new pb::MessageParser<UpdateAccessDataRequest>(() => new UpdateAccessDataRequest());
    /// <summary>
    /// Holds fields whose tags this type does not recognise. It stays null until the first such
    /// field is read, and Equals, GetHashCode, CalculateSize and InternalWriteTo all treat null as
    /// having no unknown fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Static entry point for decoding, for example
    /// UpdateAccessDataRequest.Parser.ParseFrom(bytes), which builds a new instance through the
    /// factory above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<UpdateAccessDataRequest> Parser { get { return _parser; } }

    /// <summary>
    /// Reflection metadata, looked up by position in the file-level descriptor each time it is
    /// read. The index binds this class to one message in the schema, so it has to stay in step
    /// with that schema's declaration order.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::com.pelderix.switchtech.protobuf.compiled.SwitchtechApiReflection.Descriptor.MessageTypes[57]; }
    }

    /// <summary>
    /// Explicit interface implementation, so code holding only an IMessage sees the same static
    /// descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Fields start at their defaults: SiteId 0, Updates null and Deletes an empty list.
    /// OnConstruction is a partial method, and if no other part of the class supplies a body, C#
    /// removes the call.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public UpdateAccessDataRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    /// <summary>
    /// Chains to the default constructor, so OnConstruction runs before any field is copied. SiteId
    /// is copied as a value. Updates is cloned only when present, so null stays null. The delete
    /// list and unknown fields get their own copies, so adding to the clone's list leaves the
    /// source list unchanged.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public UpdateAccessDataRequest(UpdateAccessDataRequest other) : this() {
      siteId_ = other.siteId_;
      updates_ = other.updates_ != null ? other.updates_.Clone() : null;
      // deletes_ is readonly, but C# allows assigning it inside a constructor; the clone replaces
      // the empty list made by the field initializer. No null check is needed because the list is
      // never null.
      deletes_ = other.deletes_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Deep copy through the copy constructor, so the copy's own lists and its Updates sub-message
    /// are separate objects from this one's.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public UpdateAccessDataRequest Clone() {
      return new UpdateAccessDataRequest(this);
    }

    /// <summary>Field number for the "siteId" field.</summary>
    public const int SiteIdFieldNumber = 1;
    /// <summary>
    /// Proto3 scalar with no presence tracking, so 0 means unset. A site id of 0 is never written,
    /// and in MergeFrom(message) it never overrides an existing value.
    /// </summary>
    private int siteId_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int SiteId {
      get { return siteId_; }
      set {
        siteId_ = value;
      }
    }

    /// <summary>Field number for the "updates" field.</summary>
    public const int UpdatesFieldNumber = 2;
    /// <summary>
    /// null means absent. Unlike SiteId, this sub-message has presence: an empty but non-null
    /// Updates is still written, as tag 18 followed by length 0.
    /// </summary>
    private global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataUpdates updates_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataUpdates Updates {
      get { return updates_; }
      // Assigning null clears the field. The next write then leaves it out, and Equals treats the
      // message as having no updates.
      set {
        updates_ = value;
      }
    }

    /// <summary>Field number for the "deletes" field.</summary>
    public const int DeletesFieldNumber = 3;
    /// <summary>
    /// Tag 26 is field 3 with wire type 2, length-delimited: (3 &lt;&lt; 3) | 2 = 26. The same
    /// codec drives writing, sizing and parsing of the list, which keeps those three paths
    /// consistent.
    /// </summary>
    private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataDelete> _repeated_deletes_codec
        = pb::FieldCodec.ForMessage(26, global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataDelete.Parser);
    /// <summary>
    /// The list object is only replaced inside constructors. Callers edit Deletes in place, which
    /// is why the property has no setter.
    /// </summary>
    private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataDelete> deletes_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataDelete>();
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataDelete> Deletes {
      get { return deletes_; }
    }

    /// <summary>
    /// The as cast yields null for any other type, and the typed overload turns null into false.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as UpdateAccessDataRequest);
    }

    /// <summary>
    /// Checks identity first, then compares field by field. Updates goes through object.Equals, so
    /// two nulls are equal but null and an empty Updates are not. The delete lists must match
    /// element by element in the same order. Unknown fields take part too, so two messages with
    /// equal known fields can still differ.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(UpdateAccessDataRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (SiteId != other.SiteId) return false;
      if (!object.Equals(Updates, other.Updates)) return false;
      if(!deletes_.Equals(other.deletes_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in each field that Equals compares, so equal messages hash alike. An
    /// int's hash is its own value, so SiteId 7 alone gives 1 ^ 7 = 6 before the list hash is
    /// folded in. Because XOR is used, two equal contributions cancel out.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (SiteId != 0) hash ^= SiteId.GetHashCode();
      if (updates_ != null) hash ^= Updates.GetHashCode();
      hash ^= deletes_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Returns the JSON diagnostic form of the message, which suits logs and debugging rather than
    /// the wire format.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Public stream entry point. WriteRawMessage hands off to InternalWriteTo through
    /// IBufferMessage, so the actual field layout lives there.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
  /// <summary>
  /// Writes each field as a raw tag followed by its payload, in ascending field-number order. The
  /// skip rules here, SiteId when 0 and Updates when null, must match CalculateSize exactly, or a
  /// parent's length prefix will not match the bytes written.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (SiteId != 0) {
        // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0 = 8.
        output.WriteRawTag(8);
        output.WriteInt32(SiteId);
      }
      if (updates_ != null) {
        // Tag 18 is field 2, length-delimited. WriteMessage writes the sub-message's byte length
        // first, then its body.
        output.WriteRawTag(18);
        output.WriteMessage(Updates);
      }
      // Writes one tag-26 entry per element in list order, and nothing when the list is empty.
      deletes_.WriteTo(ref output, _repeated_deletes_codec);
      // Unknown fields always follow the known ones, so re-serialised output may order fields
      // differently from the bytes originally read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Adds tag bytes and payload bytes for every field InternalWriteTo would emit. Example: SiteId
    /// 300 costs 1 tag byte plus 2 varint bytes, so 3. A negative SiteId costs 1 plus 10, because
    /// int32 varints are sign-extended to 64 bits.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (SiteId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SiteId);
      }
      if (updates_ != null) {
        // One tag byte, and ComputeMessageSize adds the length prefix plus the body. An empty
        // Updates adds 1 + 1 = 2.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Updates);
      }
      // For each element, the codec counts a tag byte, a length prefix and the element body.
      size += deletes_.CalculateSize(_repeated_deletes_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges by protobuf rules. A null other is ignored, a non-zero SiteId overwrites, and Updates
    /// merges field by field. Deletes are appended with no de-duplication, so merging the same
    /// message twice doubles its delete list.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(UpdateAccessDataRequest other) {
      if (other == null) {
        return;
      }
      // A SiteId of 0 in other cannot reset this one, because 0 cannot be told apart from unset.
      if (other.SiteId != 0) {
        SiteId = other.SiteId;
      }
      if (other.updates_ != null) {
        // Creates an empty target first, so other's Updates is merged into this object's own
        // instance and never shared by reference.
        if (updates_ == null) {
          Updates = new global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataUpdates();
        }
        Updates.MergeFrom(other.Updates);
      }
      // Appends the other list's elements after this list's existing ones.
      deletes_.Add(other.deletes_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads into this instance without clearing it first, so existing values are overwritten or
    /// appended by the same rules as InternalMergeFrom.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
  /// <summary>
  /// Loops until ReadTag returns 0, which marks the end of this message's input. Fields may arrive
  /// in any order and may repeat. A repeated SiteId keeps the last value, repeated Updates entries
  /// merge into one object, and every delete entry is appended.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Matching is on the whole tag, not just the field number. A known field sent with
            // another wire type therefore lands here and is kept as unknown: field 1 sent
            // length-delimited has tag 10, not 8.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Unlike MergeFrom(message), an explicit 0 read from the wire is stored.
            SiteId = input.ReadInt32();
            break;
          }
          case 18: {
            // Creates the sub-message only on first sight. Later tag-18 entries merge into the
            // same instance instead of replacing it.
            if (updates_ == null) {
              Updates = new global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Types.UpdateAccessDataUpdates();
            }
            input.ReadMessage(Updates);
            break;
          }
          case 26: {
            // Reads one delete entry per tag-26 occurrence and appends it.
            deletes_.AddEntriesFrom(ref input, _repeated_deletes_codec);
            break;
          }
        }
      }
    }
  #region Nested types
  /// <summary>Container for nested types declared in the UpdateAccessDataRequest message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static partial class Types {
    public sealed partial class UpdateAccessDataUpdates : pb::IMessage<UpdateAccessDataUpdates>
        , pb::IBufferMessage
    {
      /// <summary>
      /// Shared parser for the updates sub-message. It is used by ReadMessage and wherever this
      /// type is parsed on its own.
      /// </summary>
      private static readonly pb::MessageParser<UpdateAccessDataUpdates> _parser = new pb::MessageParser<UpdateAccessDataUpdates>(() => new UpdateAccessDataUpdates());
      /// <summary>
      /// Unrecognised fields of the updates sub-message, kept so they are written back out
      /// unchanged.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<UpdateAccessDataUpdates> Parser { get { return _parser; } }

      /// <summary>
      /// Taken as the first nested type of the request's descriptor, so it depends on the request's
      /// Descriptor resolving first.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Descriptor.NestedTypes[0]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>
      /// All nine lists start empty and are never null, so callers can add to them straight away.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateAccessDataUpdates() {
        OnConstruction();
      }

      partial void OnConstruction();

      /// <summary>
      /// Gives each of the nine lists and the unknown fields their own copies, so edits to the
      /// clone's lists leave the source lists untouched.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateAccessDataUpdates(UpdateAccessDataUpdates other) : this() {
        keyDatas_ = other.keyDatas_.Clone();
        keyHolders_ = other.keyHolders_.Clone();
        privileges_ = other.privileges_.Clone();
        schedules_ = other.schedules_.Clone();
        spaces_ = other.spaces_.Clone();
        holidays_ = other.holidays_.Clone();
        cardTemplates_ = other.cardTemplates_.Clone();
        cardFormats_ = other.cardFormats_.Clone();
        cardLayouts_ = other.cardLayouts_.Clone();
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      /// <summary>
      /// Deep copy through the copy constructor above.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateAccessDataUpdates Clone() {
        return new UpdateAccessDataUpdates(this);
      }

      /// <summary>Field number for the "key_datas" field.</summary>
      public const int KeyDatasFieldNumber = 2;
      /// <summary>
      /// Tag 18 is field 2, length-delimited: (2 &lt;&lt; 3) | 2. Every list in this type is sized,
      /// written and parsed through its matching static codec.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.KeyData> _repeated_keyDatas_codec
          = pb::FieldCodec.ForMessage(18, global::com.pelderix.switchtech.protobuf.compiled.KeyData.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.KeyData> keyDatas_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.KeyData>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.KeyData> KeyDatas {
        get { return keyDatas_; }
      }

      /// <summary>Field number for the "key_holders" field.</summary>
      public const int KeyHoldersFieldNumber = 3;
      /// <summary>
      /// Tag 26 is field 3, length-delimited: (3 &lt;&lt; 3) | 2.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.KeyHolder> _repeated_keyHolders_codec
          = pb::FieldCodec.ForMessage(26, global::com.pelderix.switchtech.protobuf.compiled.KeyHolder.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.KeyHolder> keyHolders_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.KeyHolder>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.KeyHolder> KeyHolders {
        get { return keyHolders_; }
      }

      /// <summary>Field number for the "privileges" field.</summary>
      public const int PrivilegesFieldNumber = 4;
      /// <summary>
      /// Tag 34 is field 4, length-delimited: (4 &lt;&lt; 3) | 2.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.Privilege> _repeated_privileges_codec
          = pb::FieldCodec.ForMessage(34, global::com.pelderix.switchtech.protobuf.compiled.Privilege.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Privilege> privileges_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Privilege>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Privilege> Privileges {
        get { return privileges_; }
      }

      /// <summary>Field number for the "schedules" field.</summary>
      public const int SchedulesFieldNumber = 5;
      /// <summary>
      /// Tag 42 is field 5, length-delimited: (5 &lt;&lt; 3) | 2.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.Schedule> _repeated_schedules_codec
          = pb::FieldCodec.ForMessage(42, global::com.pelderix.switchtech.protobuf.compiled.Schedule.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Schedule> schedules_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Schedule>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Schedule> Schedules {
        get { return schedules_; }
      }

      /// <summary>Field number for the "spaces" field.</summary>
      public const int SpacesFieldNumber = 6;
      /// <summary>
      /// Tag 50 is field 6, length-delimited: (6 &lt;&lt; 3) | 2.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.Space> _repeated_spaces_codec
          = pb::FieldCodec.ForMessage(50, global::com.pelderix.switchtech.protobuf.compiled.Space.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Space> spaces_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Space>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Space> Spaces {
        get { return spaces_; }
      }

      /// <summary>Field number for the "holidays" field.</summary>
      public const int HolidaysFieldNumber = 7;
      /// <summary>
      /// Tag 58 is field 7, length-delimited: (7 &lt;&lt; 3) | 2.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.Holiday> _repeated_holidays_codec
          = pb::FieldCodec.ForMessage(58, global::com.pelderix.switchtech.protobuf.compiled.Holiday.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Holiday> holidays_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Holiday>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.Holiday> Holidays {
        get { return holidays_; }
      }

      /// <summary>Field number for the "card_templates" field.</summary>
      public const int CardTemplatesFieldNumber = 16;
      /// <summary>
      /// Tag 130 is field 16, length-delimited: (16 &lt;&lt; 3) | 2 = 130. That is over 127, so the
      /// tag takes two varint bytes, 0x82 0x01.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.CardTemplate> _repeated_cardTemplates_codec
          = pb::FieldCodec.ForMessage(130, global::com.pelderix.switchtech.protobuf.compiled.CardTemplate.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardTemplate> cardTemplates_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardTemplate>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardTemplate> CardTemplates {
        get { return cardTemplates_; }
      }

      /// <summary>Field number for the "card_formats" field.</summary>
      public const int CardFormatsFieldNumber = 17;
      /// <summary>
      /// Tag 138 is field 17, length-delimited: (17 &lt;&lt; 3) | 2, which is also a two-byte tag.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.CardFormat> _repeated_cardFormats_codec
          = pb::FieldCodec.ForMessage(138, global::com.pelderix.switchtech.protobuf.compiled.CardFormat.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardFormat> cardFormats_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardFormat>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardFormat> CardFormats {
        get { return cardFormats_; }
      }

      /// <summary>Field number for the "card_layouts" field.</summary>
      public const int CardLayoutsFieldNumber = 18;
      /// <summary>
      /// Tag 146 is field 18, length-delimited: (18 &lt;&lt; 3) | 2, which is also a two-byte tag.
      /// </summary>
      private static readonly pb::FieldCodec<global::com.pelderix.switchtech.protobuf.compiled.CardLayout> _repeated_cardLayouts_codec
          = pb::FieldCodec.ForMessage(146, global::com.pelderix.switchtech.protobuf.compiled.CardLayout.Parser);
      private readonly pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardLayout> cardLayouts_ = new pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardLayout>();
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<global::com.pelderix.switchtech.protobuf.compiled.CardLayout> CardLayouts {
        get { return cardLayouts_; }
      }

      /// <summary>
      /// Any non-UpdateAccessDataUpdates argument becomes null and compares unequal.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object other) {
        return Equals(other as UpdateAccessDataUpdates);
      }

      /// <summary>
      /// Lists are compared element by element in order, so the same records in a different order
      /// make the two objects unequal. Unknown fields are compared last.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(UpdateAccessDataUpdates other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if(!keyDatas_.Equals(other.keyDatas_)) return false;
        if(!keyHolders_.Equals(other.keyHolders_)) return false;
        if(!privileges_.Equals(other.privileges_)) return false;
        if(!schedules_.Equals(other.schedules_)) return false;
        if(!spaces_.Equals(other.spaces_)) return false;
        if(!holidays_.Equals(other.holidays_)) return false;
        if(!cardTemplates_.Equals(other.cardTemplates_)) return false;
        if(!cardFormats_.Equals(other.cardFormats_)) return false;
        if(!cardLayouts_.Equals(other.cardLayouts_)) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// XORs in all nine list hashes without checking for empty lists, plus the unknown fields
      /// when present, which keeps it consistent with Equals.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        int hash = 1;
        hash ^= keyDatas_.GetHashCode();
        hash ^= keyHolders_.GetHashCode();
        hash ^= privileges_.GetHashCode();
        hash ^= schedules_.GetHashCode();
        hash ^= spaces_.GetHashCode();
        hash ^= holidays_.GetHashCode();
        hash ^= cardTemplates_.GetHashCode();
        hash ^= cardFormats_.GetHashCode();
        hash ^= cardLayouts_.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      /// <summary>
      /// Stream entry point that hands off to InternalWriteTo below.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void WriteTo(pb::CodedOutputStream output) {
        output.WriteRawMessage(this);
      }
    /// <summary>
    /// Writes the lists in field-number order, and an empty list writes nothing. An Updates whose
    /// lists are all empty and that has no unknown fields therefore serialises to zero bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        keyDatas_.WriteTo(ref output, _repeated_keyDatas_codec);
        keyHolders_.WriteTo(ref output, _repeated_keyHolders_codec);
        privileges_.WriteTo(ref output, _repeated_privileges_codec);
        schedules_.WriteTo(ref output, _repeated_schedules_codec);
        spaces_.WriteTo(ref output, _repeated_spaces_codec);
        holidays_.WriteTo(ref output, _repeated_holidays_codec);
        // Fields 16 to 18 are written with two-byte tags, which CalculateSize has to count.
        cardTemplates_.WriteTo(ref output, _repeated_cardTemplates_codec);
        cardFormats_.WriteTo(ref output, _repeated_cardFormats_codec);
        cardLayouts_.WriteTo(ref output, _repeated_cardLayouts_codec);
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      /// <summary>
      /// Sums every list's encoded size. Example: one KeyData with a 5-byte body costs 1 tag + 1
      /// length + 5 = 7 bytes, while one CardTemplate of the same body costs 2 + 1 + 5 = 8 because
      /// of its two-byte tag.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        int size = 0;
        size += keyDatas_.CalculateSize(_repeated_keyDatas_codec);
        size += keyHolders_.CalculateSize(_repeated_keyHolders_codec);
        size += privileges_.CalculateSize(_repeated_privileges_codec);
        size += schedules_.CalculateSize(_repeated_schedules_codec);
        size += spaces_.CalculateSize(_repeated_spaces_codec);
        size += holidays_.CalculateSize(_repeated_holidays_codec);
        size += cardTemplates_.CalculateSize(_repeated_cardTemplates_codec);
        size += cardFormats_.CalculateSize(_repeated_cardFormats_codec);
        size += cardLayouts_.CalculateSize(_repeated_cardLayouts_codec);
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      /// <summary>
      /// Appends every list from other onto this one's and merges unknown fields. Nothing is
      /// replaced or de-duplicated, and a null other does nothing.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(UpdateAccessDataUpdates other) {
        if (other == null) {
          return;
        }
        keyDatas_.Add(other.keyDatas_);
        keyHolders_.Add(other.keyHolders_);
        privileges_.Add(other.privileges_);
        schedules_.Add(other.schedules_);
        spaces_.Add(other.spaces_);
        holidays_.Add(other.holidays_);
        cardTemplates_.Add(other.cardTemplates_);
        cardFormats_.Add(other.cardFormats_);
        cardLayouts_.Add(other.cardLayouts_);
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// Reads into this instance without clearing it, so parsed records are appended to any
      /// already present.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        input.ReadRawMessage(this);
      }
    /// <summary>
    /// Each matching tag appends one record to its list. Records may arrive interleaved across
    /// lists, and the order within each list follows the wire order. ReadTag returning 0 ends the
    /// loop.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              // Any other tag, including a known field number with an unexpected wire type, is
              // kept as an unknown field.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 18: {
              keyDatas_.AddEntriesFrom(ref input, _repeated_keyDatas_codec);
              break;
            }
            case 26: {
              keyHolders_.AddEntriesFrom(ref input, _repeated_keyHolders_codec);
              break;
            }
            case 34: {
              privileges_.AddEntriesFrom(ref input, _repeated_privileges_codec);
              break;
            }
            case 42: {
              schedules_.AddEntriesFrom(ref input, _repeated_schedules_codec);
              break;
            }
            case 50: {
              spaces_.AddEntriesFrom(ref input, _repeated_spaces_codec);
              break;
            }
            case 58: {
              holidays_.AddEntriesFrom(ref input, _repeated_holidays_codec);
              break;
            }
            // ReadTag decodes the two bytes 0x82 0x01 into 130, so this case value matches the
            // codec tag rather than the first raw byte.
            case 130: {
              cardTemplates_.AddEntriesFrom(ref input, _repeated_cardTemplates_codec);
              break;
            }
            case 138: {
              cardFormats_.AddEntriesFrom(ref input, _repeated_cardFormats_codec);
              break;
            }
            case 146: {
              cardLayouts_.AddEntriesFrom(ref input, _repeated_cardLayouts_codec);
              break;
            }
          }
        }
      }
    }

    public sealed partial class UpdateAccessDataDelete : pb::IMessage<UpdateAccessDataDelete>
        , pb::IBufferMessage
    {
      /// <summary>
      /// Shared parser for delete entries. The request's deletes codec uses it to build one
      /// instance per tag-26 entry.
      /// </summary>
      private static readonly pb::MessageParser<UpdateAccessDataDelete> _parser = new pb::MessageParser<UpdateAccessDataDelete>(() => new UpdateAccessDataDelete());
      /// <summary>
      /// Unrecognised fields of one delete entry, kept for round trips.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<UpdateAccessDataDelete> Parser { get { return _parser; } }

      /// <summary>
      /// Taken as the second nested type of the request's descriptor.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::com.pelderix.switchtech.protobuf.compiled.UpdateAccessDataRequest.Descriptor.NestedTypes[1]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>
      /// Starts with no id selected: DeleteCase is None and every id getter reads 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateAccessDataDelete() {
        OnConstruction();
      }

      partial void OnConstruction();

      /// <summary>
      /// The switch copies only the active member, through its setter, which also sets the case.
      /// With None nothing is copied and the new object stays None.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateAccessDataDelete(UpdateAccessDataDelete other) : this() {
        switch (other.DeleteCase) {
          case DeleteOneofCase.KeyDataId:
            KeyDataId = other.KeyDataId;
            break;
          case DeleteOneofCase.KeyHolderId:
            KeyHolderId = other.KeyHolderId;
            break;
          case DeleteOneofCase.PrivilegeId:
            PrivilegeId = other.PrivilegeId;
            break;
          case DeleteOneofCase.ScheduleId:
            ScheduleId = other.ScheduleId;
            break;
          case DeleteOneofCase.SpaceId:
            SpaceId = other.SpaceId;
            break;
          case DeleteOneofCase.HolidayId:
            HolidayId = other.HolidayId;
            break;
          case DeleteOneofCase.CardTemplateId:
            CardTemplateId = other.CardTemplateId;
            break;
          case DeleteOneofCase.CardFormatId:
            CardFormatId = other.CardFormatId;
            break;
          case DeleteOneofCase.CardLayoutId:
            CardLayoutId = other.CardLayoutId;
            break;
        }

        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      /// <summary>
      /// Copy through the copy constructor. All members are ints, so the oneof value is copied by
      /// value.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public UpdateAccessDataDelete Clone() {
        return new UpdateAccessDataDelete(this);
      }

      /// <summary>Field number for the "key_data_id" field.</summary>
      public const int KeyDataIdFieldNumber = 2;
      /// <summary>
      /// The getter returns the stored id only while this member is active, and 0 otherwise. The
      /// setter always makes this member active and replaces whichever one was set, even when the
      /// value is 0. Example: set KeyDataId = 5, then SpaceId = 9. KeyDataId now reads 0, SpaceId
      /// reads 9, and DeleteCase is SpaceId.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int KeyDataId {
        // The (int) cast unboxes delete_. The case check ensures the slot was last filled by this
        // member's setter.
        get { return deleteCase_ == DeleteOneofCase.KeyDataId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.KeyDataId;
        }
      }

      /// <summary>Field number for the "key_holder_id" field.</summary>
      public const int KeyHolderIdFieldNumber = 3;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 3. Setting it drops any other selected id.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int KeyHolderId {
        get { return deleteCase_ == DeleteOneofCase.KeyHolderId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.KeyHolderId;
        }
      }

      /// <summary>Field number for the "privilege_id" field.</summary>
      public const int PrivilegeIdFieldNumber = 4;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 4.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int PrivilegeId {
        get { return deleteCase_ == DeleteOneofCase.PrivilegeId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.PrivilegeId;
        }
      }

      /// <summary>Field number for the "schedule_id" field.</summary>
      public const int ScheduleIdFieldNumber = 5;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 5.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int ScheduleId {
        get { return deleteCase_ == DeleteOneofCase.ScheduleId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.ScheduleId;
        }
      }

      /// <summary>Field number for the "space_id" field.</summary>
      public const int SpaceIdFieldNumber = 6;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 6.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int SpaceId {
        get { return deleteCase_ == DeleteOneofCase.SpaceId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.SpaceId;
        }
      }

      /// <summary>Field number for the "holiday_id" field.</summary>
      public const int HolidayIdFieldNumber = 7;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 7, the last member with a one-byte tag.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int HolidayId {
        get { return deleteCase_ == DeleteOneofCase.HolidayId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.HolidayId;
        }
      }

      /// <summary>Field number for the "card_template_id" field.</summary>
      public const int CardTemplateIdFieldNumber = 16;
      /// <summary>
      /// Same selection rules as KeyDataId. As field 16, its tag takes two bytes when written.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CardTemplateId {
        get { return deleteCase_ == DeleteOneofCase.CardTemplateId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.CardTemplateId;
        }
      }

      /// <summary>Field number for the "card_format_id" field.</summary>
      public const int CardFormatIdFieldNumber = 17;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 17, which has a two-byte tag.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CardFormatId {
        get { return deleteCase_ == DeleteOneofCase.CardFormatId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.CardFormatId;
        }
      }

      /// <summary>Field number for the "card_layout_id" field.</summary>
      public const int CardLayoutIdFieldNumber = 18;
      /// <summary>
      /// Same selection rules as KeyDataId, for field 18, which has a two-byte tag.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CardLayoutId {
        get { return deleteCase_ == DeleteOneofCase.CardLayoutId ? (int) delete_ : 0; }
        set {
          delete_ = value;
          deleteCase_ = DeleteOneofCase.CardLayoutId;
        }
      }

      /// <summary>
      /// A single boxed slot shared by all nine id members. Only deleteCase_ says which member it
      /// belongs to, so the two are always updated together, as the setters and ClearDelete do.
      /// </summary>
      private object delete_;
      /// <summary>Enum of possible cases for the "delete" oneof.</summary>
      public enum DeleteOneofCase {
        /// <summary>
        /// The default state, with nothing selected and nothing written for the oneof.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each case value equals its member's field number, for example CardTemplateId = 16. That
        /// lets the case be cast straight to an int in GetHashCode.
        /// </summary>
        KeyDataId = 2,
        KeyHolderId = 3,
        PrivilegeId = 4,
        ScheduleId = 5,
        SpaceId = 6,
        HolidayId = 7,
        CardTemplateId = 16,
        CardFormatId = 17,
        CardLayoutId = 18,
      }
      /// <summary>
      /// Records which id member, if any, delete_ currently holds.
      /// </summary>
      private DeleteOneofCase deleteCase_ = DeleteOneofCase.None;
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public DeleteOneofCase DeleteCase {
        get { return deleteCase_; }
      }

      /// <summary>
      /// Resets to None and drops the boxed value. Every id getter then reads 0, and no oneof field
      /// is written.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void ClearDelete() {
        deleteCase_ = DeleteOneofCase.None;
        delete_ = null;
      }

      /// <summary>
      /// Any non-UpdateAccessDataDelete argument becomes null and compares unequal.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object other) {
        return Equals(other as UpdateAccessDataDelete);
      }

      /// <summary>
      /// Comparing the nine getters alone cannot tell "KeyDataId set to 0" from "nothing set",
      /// since both read 0. The DeleteCase check that follows separates those two cases.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(UpdateAccessDataDelete other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (KeyDataId != other.KeyDataId) return false;
        if (KeyHolderId != other.KeyHolderId) return false;
        if (PrivilegeId != other.PrivilegeId) return false;
        if (ScheduleId != other.ScheduleId) return false;
        if (SpaceId != other.SpaceId) return false;
        if (HolidayId != other.HolidayId) return false;
        if (CardTemplateId != other.CardTemplateId) return false;
        if (CardFormatId != other.CardFormatId) return false;
        if (CardLayoutId != other.CardLayoutId) return false;
        if (DeleteCase != other.DeleteCase) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// Only the active member contributes, and the case number is XORed in as well. Example:
      /// KeyDataId 5 gives 1 ^ 5 = 4, then 4 ^ 2 = 6. With nothing set, the result is 1 ^ 0 = 1.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        int hash = 1;
        if (deleteCase_ == DeleteOneofCase.KeyDataId) hash ^= KeyDataId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.KeyHolderId) hash ^= KeyHolderId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.PrivilegeId) hash ^= PrivilegeId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.ScheduleId) hash ^= ScheduleId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.SpaceId) hash ^= SpaceId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.HolidayId) hash ^= HolidayId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.CardTemplateId) hash ^= CardTemplateId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.CardFormatId) hash ^= CardFormatId.GetHashCode();
        if (deleteCase_ == DeleteOneofCase.CardLayoutId) hash ^= CardLayoutId.GetHashCode();
        hash ^= (int) deleteCase_;
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      /// <summary>
      /// Returns the JSON diagnostic form, showing whichever id member is active.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      /// <summary>
      /// Stream entry point that hands off to InternalWriteTo below.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void WriteTo(pb::CodedOutputStream output) {
        output.WriteRawMessage(this);
      }
    /// <summary>
    /// At most one branch runs, the one for the active case. Its value is written even when it is
    /// 0, so the choice of member survives a round trip.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        if (deleteCase_ == DeleteOneofCase.KeyDataId) {
          // Tag 16 is field 2 with wire type 0 (varint): (2 << 3) | 0 = 16.
          output.WriteRawTag(16);
          output.WriteInt32(KeyDataId);
        }
        if (deleteCase_ == DeleteOneofCase.KeyHolderId) {
          output.WriteRawTag(24);
          output.WriteInt32(KeyHolderId);
        }
        if (deleteCase_ == DeleteOneofCase.PrivilegeId) {
          output.WriteRawTag(32);
          output.WriteInt32(PrivilegeId);
        }
        if (deleteCase_ == DeleteOneofCase.ScheduleId) {
          output.WriteRawTag(40);
          output.WriteInt32(ScheduleId);
        }
        if (deleteCase_ == DeleteOneofCase.SpaceId) {
          output.WriteRawTag(48);
          output.WriteInt32(SpaceId);
        }
        if (deleteCase_ == DeleteOneofCase.HolidayId) {
          output.WriteRawTag(56);
          output.WriteInt32(HolidayId);
        }
        if (deleteCase_ == DeleteOneofCase.CardTemplateId) {
          // Tag 128 is field 16 as a varint: (16 << 3) | 0 = 128. It is encoded as the two bytes
          // 128, 1.
          output.WriteRawTag(128, 1);
          output.WriteInt32(CardTemplateId);
        }
        if (deleteCase_ == DeleteOneofCase.CardFormatId) {
          output.WriteRawTag(136, 1);
          output.WriteInt32(CardFormatId);
        }
        if (deleteCase_ == DeleteOneofCase.CardLayoutId) {
          output.WriteRawTag(144, 1);
          output.WriteInt32(CardLayoutId);
        }
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      /// <summary>
      /// Counts only the active member, plus unknown fields. Example: SpaceId 1 costs 1 + 1 = 2
      /// bytes, CardLayoutId 1 costs 2 + 1 = 3, and any negative id adds 10 varint bytes.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        int size = 0;
        if (deleteCase_ == DeleteOneofCase.KeyDataId) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(KeyDataId);
        }
        if (deleteCase_ == DeleteOneofCase.KeyHolderId) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(KeyHolderId);
        }
        if (deleteCase_ == DeleteOneofCase.PrivilegeId) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(PrivilegeId);
        }
        if (deleteCase_ == DeleteOneofCase.ScheduleId) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(ScheduleId);
        }
        if (deleteCase_ == DeleteOneofCase.SpaceId) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(SpaceId);
        }
        if (deleteCase_ == DeleteOneofCase.HolidayId) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(HolidayId);
        }
        if (deleteCase_ == DeleteOneofCase.CardTemplateId) {
          // The two tag bytes here match the two-byte WriteRawTag calls for fields 16 to 18.
          size += 2 + pb::CodedOutputStream.ComputeInt32Size(CardTemplateId);
        }
        if (deleteCase_ == DeleteOneofCase.CardFormatId) {
          size += 2 + pb::CodedOutputStream.ComputeInt32Size(CardFormatId);
        }
        if (deleteCase_ == DeleteOneofCase.CardLayoutId) {
          size += 2 + pb::CodedOutputStream.ComputeInt32Size(CardLayoutId);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      /// <summary>
      /// Other's active member replaces this object's selection, whichever member that was. If
      /// other is None, this object's selection is left as it was, and a null other is ignored.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(UpdateAccessDataDelete other) {
        if (other == null) {
          return;
        }
        switch (other.DeleteCase) {
          case DeleteOneofCase.KeyDataId:
            KeyDataId = other.KeyDataId;
            break;
          case DeleteOneofCase.KeyHolderId:
            KeyHolderId = other.KeyHolderId;
            break;
          case DeleteOneofCase.PrivilegeId:
            PrivilegeId = other.PrivilegeId;
            break;
          case DeleteOneofCase.ScheduleId:
            ScheduleId = other.ScheduleId;
            break;
          case DeleteOneofCase.SpaceId:
            SpaceId = other.SpaceId;
            break;
          case DeleteOneofCase.HolidayId:
            HolidayId = other.HolidayId;
            break;
          case DeleteOneofCase.CardTemplateId:
            CardTemplateId = other.CardTemplateId;
            break;
          case DeleteOneofCase.CardFormatId:
            CardFormatId = other.CardFormatId;
            break;
          case DeleteOneofCase.CardLayoutId:
            CardLayoutId = other.CardLayoutId;
            break;
        }

        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// Reads into this instance without clearing it, so a parsed id replaces any current
      /// selection.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        input.ReadRawMessage(this);
      }
    /// <summary>
    /// Each matching tag calls a setter, which replaces the previous selection. If several id
    /// fields appear in one input, the last one on the wire wins.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 16: {
              KeyDataId = input.ReadInt32();
              break;
            }
            case 24: {
              KeyHolderId = input.ReadInt32();
              break;
            }
            case 32: {
              PrivilegeId = input.ReadInt32();
              break;
            }
            case 40: {
              ScheduleId = input.ReadInt32();
              break;
            }
            case 48: {
              SpaceId = input.ReadInt32();
              break;
            }
            case 56: {
              HolidayId = input.ReadInt32();
              break;
            }
            // ReadTag decodes the two bytes 128, 1 into 128, the tag for field 16 as a varint.
            case 128: {
              CardTemplateId = input.ReadInt32();
              break;
            }
            case 136: {
              CardFormatId = input.ReadInt32();
              break;
            }
            case 144: {
              CardLayoutId = input.ReadInt32();
              break;
            }
          }
        }
      }
    }

  }
  #endregion

  }

}

#endregion Designer generated code
