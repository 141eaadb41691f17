/*
 * Carries two int32 values, Skip and Take, and two strings, NameFilter and StartsWithFilter, as a
 * Protocol Buffers message with binary encoding, decoding, cloning, merging and value equality.
 * Serialization runs from WriteTo into InternalWriteTo, and parsing runs from Parser or
 * MergeFrom(CodedInputStream) into InternalMergeFrom. Any tag outside the four known fields is
 * kept in _unknownFields and written back out. Zero and the empty string are the defaults: they
 * are never written, never merged over a set value, and left out of the hash, so a message with
 * Skip 0 cannot be told apart from one that omits Skip. CalculateSize has to stay in step with
 * InternalWriteTo, because nested writes rely on it for length prefixes.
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
  public sealed partial class GetAllLiteUsersCommand : pb::IMessage<GetAllLiteUsersCommand>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory creates a new instance for every parse.
    /// </summary>
    private static readonly pb::MessageParser<GetAllLiteUsersCommand> _parser = new pb::MessageParser<GetAllLiteUsersCommand>(() => new GetAllLiteUsersCommand());
    /// <summary>
    /// Holds data under tags not listed below. It is null until the first such tag is parsed or
    /// merged in, hence the null checks wherever it is used.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<GetAllLiteUsersCommand> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Descriptor at position 109 of the message list in AcsMpdReflection.Descriptor, used by
      // reflection and by the JSON formatting in ToString.
      get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[109]; }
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
    public GetAllLiteUsersCommand() {
      // Partial hook that compiles away when no other part of the class implements it.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public GetAllLiteUsersCommand(GetAllLiteUsersCommand other) : this() {
      // Ints are copied by value, and strings are immutable, so sharing the same string instances
      // keeps the copy independent. Only the unknown-field set needs its own clone.
      skip_ = other.skip_;
      take_ = other.take_;
      nameFilter_ = other.nameFilter_;
      startsWithFilter_ = other.startsWithFilter_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public GetAllLiteUsersCommand Clone() {
      return new GetAllLiteUsersCommand(this);
    }

    /// <summary>Field number for the "Skip" field.</summary>
    public const int SkipFieldNumber = 1;
    /// <summary>
    /// There is no range check. Negative values are stored and round-trip, though each costs ten
    /// bytes on the wire (see CalculateSize).
    /// </summary>
    private int skip_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Skip {
      get { return skip_; }
      set {
        skip_ = value;
      }
    }

    /// <summary>Field number for the "Take" field.</summary>
    public const int TakeFieldNumber = 2;
    /// <summary>
    /// Same rules as Skip: any int is accepted, and 0 is indistinguishable from unset.
    /// </summary>
    private int take_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Take {
      get { return take_; }
      set {
        take_ = value;
      }
    }

    /// <summary>Field number for the "NameFilter" field.</summary>
    public const int NameFilterFieldNumber = 3;
    /// <summary>
    /// Never null, because it starts as an empty string and the setter rejects null, so the Length
    /// checks below need no null guard.
    /// </summary>
    private string nameFilter_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string NameFilter {
      get { return nameFilter_; }
      set {
        // Null throws ArgumentNullException. Assign an empty string to clear the field.
        nameFilter_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "StartsWithFilter" field.</summary>
    public const int StartsWithFilterFieldNumber = 4;
    private string startsWithFilter_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string StartsWithFilter {
      get { return startsWithFilter_; }
      set {
        // Same null rule as NameFilter.
        startsWithFilter_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // A non-GetAllLiteUsersCommand argument becomes null here, so the typed overload returns
      // false.
      return Equals(other as GetAllLiteUsersCommand);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(GetAllLiteUsersCommand other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Skip != other.Skip) return false;
      if (Take != other.Take) return false;
      // C# string inequality is ordinal and case-sensitive, so "Ab" and "ab" make two messages
      // unequal.
      if (NameFilter != other.NameFilter) return false;
      if (StartsWithFilter != other.StartsWithFilter) return false;
      // Unrecognised data must also match for the messages to be equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so a message with every field at its
      // default and no unknown fields hashes to 1.
      int hash = 1;
      if (Skip != 0) hash ^= Skip.GetHashCode();
      if (Take != 0) hash ^= Take.GetHashCode();
      if (NameFilter.Length != 0) hash ^= NameFilter.GetHashCode();
      if (StartsWithFilter.Length != 0) hash ^= StartsWithFilter.GetHashCode();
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
      if (Skip != 0) {
        // Tag 8 is field 1 with wire type 0 (varint).
        output.WriteRawTag(8);
        output.WriteInt32(Skip);
      }
      if (Take != 0) {
        // Tag 16 is field 2, varint.
        output.WriteRawTag(16);
        output.WriteInt32(Take);
      }
      if (NameFilter.Length != 0) {
        // Tag 26 is field 3 with wire type 2. The string goes out as UTF-8 after a length prefix.
        output.WriteRawTag(26);
        output.WriteString(NameFilter);
      }
      if (StartsWithFilter.Length != 0) {
        // Tag 34 is field 4, length-delimited.
        output.WriteRawTag(34);
        output.WriteString(StartsWithFilter);
      }
      // Unknown fields follow the known ones, so a round trip keeps their data but places them
      // after the known fields.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Skip != 0) {
        // One tag byte plus the varint. Skip 5 gives 1 + 1 = 2 and Skip 300 gives 1 + 2 = 3. Any
        // negative Skip gives 1 + 10 = 11, because negative int32 values are sign-extended to 64
        // bits before encoding.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Skip);
      }
      if (Take != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Take);
      }
      if (NameFilter.Length != 0) {
        // The tag byte plus a length prefix plus the UTF-8 byte count, not the character count. A
        // three-character ASCII filter takes 1 + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(NameFilter);
      }
      if (StartsWithFilter.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(StartsWithFilter);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(GetAllLiteUsersCommand other) {
      if (other == null) {
        return;
      }
      // A zero in other means unset, so it never overwrites. Merging a message with Skip 0 into
      // one with Skip 20 leaves 20.
      if (other.Skip != 0) {
        Skip = other.Skip;
      }
      if (other.Take != 0) {
        Take = other.Take;
      }
      // An empty string in other is skipped the same way, so merging cannot clear a filter.
      if (other.NameFilter.Length != 0) {
        NameFilter = other.NameFilter;
      }
      if (other.StartsWithFilter.Length != 0) {
        StartsWithFilter = other.StartsWithFilter;
      }
      // Combines both unknown-field sets. The result stays null only if both are null.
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
      // The loop stops when ReadTag returns 0, at the end of the input or of the enclosing
      // message.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are kept, including a known field number sent with another wire
            // type, since only the exact tags below are matched.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A repeated tag overwrites the earlier value, so the last occurrence wins.
            Skip = input.ReadInt32();
            break;
          }
          case 16: {
            Take = input.ReadInt32();
            break;
          }
          case 26: {
            // ReadString decodes UTF-8 from a length-delimited field.
            NameFilter = input.ReadString();
            break;
          }
          case 34: {
            StartsWithFilter = input.ReadString();
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
