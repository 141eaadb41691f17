/*
 * Holds fourteen scalar fields (booleans, signed 32-bit integers and one unsigned 64-bit value) as
 * a Protocol Buffers message, plus any fields it does not recognize. Parsing goes through Parser
 * or MergeFrom(CodedInputStream), which hand off to InternalMergeFrom to read tag by tag; writing
 * goes through WriteTo, which hands off to InternalWriteTo, and CalculateSize must predict that
 * output byte for byte. A field holding its default (false or 0) is skipped when writing, hashing
 * and merging, so a default value and an absent field cannot be told apart. Unrecognized fields
 * live in _unknownFields and are carried through cloning, equality, hashing, writing and merging.
 */
using pb = global::Google.Protobuf;

namespace Models.AcsMpd {

  /// <summary>
  /// Command to get operator settings.
  /// </summary>
  public sealed class GetOperatorSettingsCommand : pb::IMessage<GetOperatorSettingsCommand>
      , pb::IBufferMessage {
    /// <summary>
    /// The factory supplies an empty instance that the parser then fills through the merge path, so
    /// parsing starts from all-default fields.
    /// </summary>
    private static readonly pb::MessageParser<GetOperatorSettingsCommand> _parser = new pb::MessageParser<GetOperatorSettingsCommand>(() => new GetOperatorSettingsCommand());
    /// <summary>
    /// Stays null until an unrecognized field is read or merged in; every member that touches it
    /// checks for null or goes through UnknownFieldSet helpers.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<GetOperatorSettingsCommand> Parser { get { return _parser; } }

    public static pb::Reflection.MessageDescriptor Descriptor {
      // Looks the descriptor up by position in the owning file descriptor's message list, so it
      // depends on the order of message declarations there.
      get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[10]; }
    }

    pb::Reflection.MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GetOperatorSettingsCommand() {
    }

    /// <summary>
    /// Every known field is a value type, so plain assignment gives an independent copy; only the
    /// unknown-field set is cloned so the two messages do not share it.
    /// </summary>
    public GetOperatorSettingsCommand(GetOperatorSettingsCommand other) : this() {
      name_ = other.name_;
      systemId_ = other.systemId_;
      changesSinceTime_ = other.changesSinceTime_;
      lockTotal_ = other.lockTotal_;
      lockFirst_ = other.lockFirst_;
      lockCount_ = other.lockCount_;
      locationTotal_ = other.locationTotal_;
      locationFirst_ = other.locationFirst_;
      locationCount_ = other.locationCount_;
      filterByLocation_ = other.filterByLocation_;
      locationIdFilter_ = other.locationIdFilter_;
      onlineLockTotal_ = other.onlineLockTotal_;
      onlineLockFirst_ = other.onlineLockFirst_;
      onlineLockCount_ = other.onlineLockCount_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns a separate message through the copy constructor; later changes to either copy do not
    /// reach the other.
    /// </summary>
    public GetOperatorSettingsCommand Clone() {
      return new GetOperatorSettingsCommand(this);
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 1;
    private bool name_;
    public bool Name {
      get { return name_; }
      set {
        name_ = value;
      }
    }

    /// <summary>Field number for the "system_id" field.</summary>
    public const int SystemIdFieldNumber = 2;
    private bool systemId_;
    public bool SystemId {
      get { return systemId_; }
      set {
        systemId_ = value;
      }
    }

    /// <summary>Field number for the "changes_since_time" field.</summary>
    public const int ChangesSinceTimeFieldNumber = 3;
    /// <summary>
    /// Sent as an unsigned varint, so it costs 1 to 10 bytes depending on magnitude, and 0 is not
    /// sent at all.
    /// </summary>
    private ulong changesSinceTime_;
    public ulong ChangesSinceTime {
      get { return changesSinceTime_; }
      set {
        changesSinceTime_ = value;
      }
    }

    /// <summary>Field number for the "lock_total" field.</summary>
    public const int LockTotalFieldNumber = 4;
    private bool lockTotal_;
    public bool LockTotal {
      get { return lockTotal_; }
      set {
        lockTotal_ = value;
      }
    }

    /// <summary>Field number for the "lock_first" field.</summary>
    public const int LockFirstFieldNumber = 5;
    /// <summary>
    /// Written as an int32 varint: a negative value such as -1 is sign-extended and costs 10 bytes
    /// on the wire, while small positive values cost 1 byte.
    /// </summary>
    private int lockFirst_;
    public int LockFirst {
      get { return lockFirst_; }
      set {
        lockFirst_ = value;
      }
    }

    /// <summary>Field number for the "lock_count" field.</summary>
    public const int LockCountFieldNumber = 6;
    private int lockCount_;
    public int LockCount {
      get { return lockCount_; }
      set {
        lockCount_ = value;
      }
    }

    /// <summary>Field number for the "location_total" field.</summary>
    public const int LocationTotalFieldNumber = 7;
    private bool locationTotal_;
    public bool LocationTotal {
      get { return locationTotal_; }
      set {
        locationTotal_ = value;
      }
    }

    /// <summary>Field number for the "location_first" field.</summary>
    public const int LocationFirstFieldNumber = 8;
    private int locationFirst_;
    public int LocationFirst {
      get { return locationFirst_; }
      set {
        locationFirst_ = value;
      }
    }

    /// <summary>Field number for the "location_count" field.</summary>
    public const int LocationCountFieldNumber = 9;
    private int locationCount_;
    public int LocationCount {
      get { return locationCount_; }
      set {
        locationCount_ = value;
      }
    }

    /// <summary>Field number for the "filter_by_location" field.</summary>
    public const int FilterByLocationFieldNumber = 10;
    private bool filterByLocation_;
    public bool FilterByLocation {
      get { return filterByLocation_; }
      set {
        filterByLocation_ = value;
      }
    }

    /// <summary>Field number for the "location_id_filter" field.</summary>
    public const int LocationIdFilterFieldNumber = 11;
    private int locationIdFilter_;
    public int LocationIdFilter {
      get { return locationIdFilter_; }
      set {
        locationIdFilter_ = value;
      }
    }

    /// <summary>Field number for the "online_lock_total" field.</summary>
    public const int OnlineLockTotalFieldNumber = 12;
    private bool onlineLockTotal_;
    public bool OnlineLockTotal {
      get { return onlineLockTotal_; }
      set {
        onlineLockTotal_ = value;
      }
    }

    /// <summary>Field number for the "online_lock_first" field.</summary>
    public const int OnlineLockFirstFieldNumber = 13;
    private int onlineLockFirst_;
    public int OnlineLockFirst {
      get { return onlineLockFirst_; }
      set {
        onlineLockFirst_ = value;
      }
    }

    /// <summary>Field number for the "online_lock_count" field.</summary>
    public const int OnlineLockCountFieldNumber = 14;
    private int onlineLockCount_;
    public int OnlineLockCount {
      get { return onlineLockCount_; }
      set {
        onlineLockCount_ = value;
      }
    }

    public override bool Equals(object other) {
      // A null argument or an object of another type makes the cast yield null, which the typed
      // overload turns into false.
      return Equals(other as GetOperatorSettingsCommand);
    }

    public bool Equals(GetOperatorSettingsCommand other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared one by one in field-number order; two messages are equal only if every
      // known field matches and their unknown-field sets are also equal.
      if (Name != other.Name) return false;
      if (SystemId != other.SystemId) return false;
      if (ChangesSinceTime != other.ChangesSinceTime) return false;
      if (LockTotal != other.LockTotal) return false;
      if (LockFirst != other.LockFirst) return false;
      if (LockCount != other.LockCount) return false;
      if (LocationTotal != other.LocationTotal) return false;
      if (LocationFirst != other.LocationFirst) return false;
      if (LocationCount != other.LocationCount) return false;
      if (FilterByLocation != other.FilterByLocation) return false;
      if (LocationIdFilter != other.LocationIdFilter) return false;
      if (OnlineLockTotal != other.OnlineLockTotal) return false;
      if (OnlineLockFirst != other.OnlineLockFirst) return false;
      if (OnlineLockCount != other.OnlineLockCount) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each non-default field, so default fields add nothing;
      // for example, with only Name set to true the result is 1 ^ 1 = 0.
      int hash = 1;
      if (Name != false) hash ^= Name.GetHashCode();
      if (SystemId != false) hash ^= SystemId.GetHashCode();
      if (ChangesSinceTime != 0UL) hash ^= ChangesSinceTime.GetHashCode();
      if (LockTotal != false) hash ^= LockTotal.GetHashCode();
      if (LockFirst != 0) hash ^= LockFirst.GetHashCode();
      if (LockCount != 0) hash ^= LockCount.GetHashCode();
      if (LocationTotal != false) hash ^= LocationTotal.GetHashCode();
      if (LocationFirst != 0) hash ^= LocationFirst.GetHashCode();
      if (LocationCount != 0) hash ^= LocationCount.GetHashCode();
      if (FilterByLocation != false) hash ^= FilterByLocation.GetHashCode();
      if (LocationIdFilter != 0) hash ^= LocationIdFilter.GetHashCode();
      if (OnlineLockTotal != false) hash ^= OnlineLockTotal.GetHashCode();
      if (OnlineLockFirst != 0) hash ^= OnlineLockFirst.GetHashCode();
      if (OnlineLockCount != 0) hash ^= OnlineLockCount.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      // Produces the JSON-style diagnostic text of the message, meant for logging rather than as a
      // wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      // Delegates to the buffer-based path, which ends in InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    /// <summary>
    /// Each raw tag is the field number shifted left by three with wire type 0 (varint), e.g. field
    /// 3 gives 24 and field 14 gives 112; fields go out in ascending number order and default
    /// values are omitted.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Name != false) {
        output.WriteRawTag(8);
        output.WriteBool(Name);
      }
      if (SystemId != false) {
        output.WriteRawTag(16);
        output.WriteBool(SystemId);
      }
      if (ChangesSinceTime != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(ChangesSinceTime);
      }
      if (LockTotal != false) {
        output.WriteRawTag(32);
        output.WriteBool(LockTotal);
      }
      if (LockFirst != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(LockFirst);
      }
      if (LockCount != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(LockCount);
      }
      if (LocationTotal != false) {
        output.WriteRawTag(56);
        output.WriteBool(LocationTotal);
      }
      if (LocationFirst != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(LocationFirst);
      }
      if (LocationCount != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(LocationCount);
      }
      if (FilterByLocation != false) {
        output.WriteRawTag(80);
        output.WriteBool(FilterByLocation);
      }
      if (LocationIdFilter != 0) {
        output.WriteRawTag(88);
        output.WriteInt32(LocationIdFilter);
      }
      if (OnlineLockTotal != false) {
        output.WriteRawTag(96);
        output.WriteBool(OnlineLockTotal);
      }
      if (OnlineLockFirst != 0) {
        output.WriteRawTag(104);
        output.WriteInt32(OnlineLockFirst);
      }
      if (OnlineLockCount != 0) {
        output.WriteRawTag(112);
        output.WriteInt32(OnlineLockCount);
      }
      if (_unknownFields != null) {
        // Unrecognized fields read earlier are written back after the known ones, so a
        // parse-then-write round trip keeps them.
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      // Every tag here is below 128, so each fits in one varint byte, and a true bool encodes as
      // one byte, giving the fixed 1 + 1; each condition must mirror InternalWriteTo or the
      // computed size will not match the bytes written.
      int size = 0;
      if (Name != false) {
        size += 1 + 1;
      }
      if (SystemId != false) {
        size += 1 + 1;
      }
      if (ChangesSinceTime != 0UL) {
        // For example, ChangesSinceTime = 300 needs a two-byte varint, so this field adds 1 + 2 =
        // 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ChangesSinceTime);
      }
      if (LockTotal != false) {
        size += 1 + 1;
      }
      if (LockFirst != 0) {
        // For example, LockFirst = -1 needs ten varint bytes, so this field adds 11 bytes, while
        // LockFirst = 5 adds 2.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LockFirst);
      }
      if (LockCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LockCount);
      }
      if (LocationTotal != false) {
        size += 1 + 1;
      }
      if (LocationFirst != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LocationFirst);
      }
      if (LocationCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LocationCount);
      }
      if (FilterByLocation != false) {
        size += 1 + 1;
      }
      if (LocationIdFilter != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LocationIdFilter);
      }
      if (OnlineLockTotal != false) {
        size += 1 + 1;
      }
      if (OnlineLockFirst != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(OnlineLockFirst);
      }
      if (OnlineLockCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(OnlineLockCount);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(GetOperatorSettingsCommand other) {
      // Merging from null leaves this message unchanged instead of throwing.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can set a field but never reset it to false
      // or 0; the last non-default value wins.
      if (other.Name != false) {
        Name = other.Name;
      }
      if (other.SystemId != false) {
        SystemId = other.SystemId;
      }
      if (other.ChangesSinceTime != 0UL) {
        ChangesSinceTime = other.ChangesSinceTime;
      }
      if (other.LockTotal != false) {
        LockTotal = other.LockTotal;
      }
      if (other.LockFirst != 0) {
        LockFirst = other.LockFirst;
      }
      if (other.LockCount != 0) {
        LockCount = other.LockCount;
      }
      if (other.LocationTotal != false) {
        LocationTotal = other.LocationTotal;
      }
      if (other.LocationFirst != 0) {
        LocationFirst = other.LocationFirst;
      }
      if (other.LocationCount != 0) {
        LocationCount = other.LocationCount;
      }
      if (other.FilterByLocation != false) {
        FilterByLocation = other.FilterByLocation;
      }
      if (other.LocationIdFilter != 0) {
        LocationIdFilter = other.LocationIdFilter;
      }
      if (other.OnlineLockTotal != false) {
        OnlineLockTotal = other.OnlineLockTotal;
      }
      if (other.OnlineLockFirst != 0) {
        OnlineLockFirst = other.OnlineLockFirst;
      }
      if (other.OnlineLockCount != 0) {
        OnlineLockCount = other.OnlineLockCount;
      }
      // Combines both unknown-field sets into this message's set; this stays null only when both
      // inputs are null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to the buffer-based path, which ends in InternalMergeFrom below; fields already
      // set are overwritten by values found in the input.
      input.ReadRawMessage(this);
    }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A tag of 0 marks the end of the input (or of the current length limit), which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Anything not matching an exact known tag is kept as an unknown field, including a
          // known field number sent with another wire type, e.g. field 1 sent length-delimited
          // (tag 10).
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8U: {
            // If the same tag appears more than once, each read overwrites the last, so the final
            // occurrence wins.
            Name = input.ReadBool();
            break;
          }
          case 16U: {
            SystemId = input.ReadBool();
            break;
          }
          case 24U: {
            // Read as an unsigned varint, matching WriteUInt64 in InternalWriteTo.
            ChangesSinceTime = input.ReadUInt64();
            break;
          }
          case 32U: {
            LockTotal = input.ReadBool();
            break;
          }
          case 40U: {
            // Read as an int32 varint, so the ten-byte form written for negative numbers comes
            // back as the same negative value.
            LockFirst = input.ReadInt32();
            break;
          }
          case 48U: {
            LockCount = input.ReadInt32();
            break;
          }
          case 56U: {
            LocationTotal = input.ReadBool();
            break;
          }
          case 64U: {
            LocationFirst = input.ReadInt32();
            break;
          }
          case 72U: {
            LocationCount = input.ReadInt32();
            break;
          }
          case 80U: {
            FilterByLocation = input.ReadBool();
            break;
          }
          case 88U: {
            LocationIdFilter = input.ReadInt32();
            break;
          }
          case 96U: {
            OnlineLockTotal = input.ReadBool();
            break;
          }
          case 104U: {
            OnlineLockFirst = input.ReadInt32();
            break;
          }
          case 112U: {
            OnlineLockCount = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

}
