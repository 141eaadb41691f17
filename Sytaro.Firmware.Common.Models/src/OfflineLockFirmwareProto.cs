/*
 * Holds one firmware record (a name, three version numbers, a raw version string, a list of
 * hardware compatibility strings and a validation hash) as a Protocol Buffers message, and
 * converts it to and from the binary wire format. Writing starts at WriteTo, which hands off to
 * InternalWriteTo; CalculateSize must give the same byte count that InternalWriteTo produces.
 * Reading goes through the static Parser, or through MergeFrom(CodedInputStream), into
 * InternalMergeFrom. Tags the switch does not recognise are kept in _unknownFields and written
 * back out, so a read followed by a write keeps them. Equals, GetHashCode, Clone and
 * MergeFrom(message) all cover the same seven fields plus the unknown fields.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

namespace Sytaro.Firmware.Common.Models {

  public sealed class OfflineLockFirmwareProto : pb::IMessage<OfflineLockFirmwareProto>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory lambda makes a new empty instance for every parse, so parsed messages never
    /// share state.
    /// </summary>
    private static readonly pb::MessageParser<OfflineLockFirmwareProto> _parser = new pb::MessageParser<OfflineLockFirmwareProto>(() => new OfflineLockFirmwareProto());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; every use checks for null or goes
    /// through a helper that accepts null.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<OfflineLockFirmwareProto> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Returns the message type at index 1 of the file descriptor's MessageTypes list, so that
      // index must match this message's position in the file descriptor.
      get { return global::Sytaro.Firmware.Common.Models.FirmwareReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OfflineLockFirmwareProto() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OfflineLockFirmwareProto(OfflineLockFirmwareProto other) : this() {
      // Strings are immutable, so copying the references is enough. The repeated field is cloned
      // so that changing the copy's list does not change the original's.
      name_ = other.name_;
      versionMajor_ = other.versionMajor_;
      versionMinor_ = other.versionMinor_;
      versionBuild_ = other.versionBuild_;
      rawVersion_ = other.rawVersion_;
      hardwareCompatibility_ = other.hardwareCompatibility_.Clone();
      validationHash_ = other.validationHash_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OfflineLockFirmwareProto Clone() {
      return new OfflineLockFirmwareProto(this);
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 1;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Name {
      get { return name_; }
      set {
        // A null value throws here. The empty string is the default value, and a field holding it
        // is left out of the wire output.
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "version_major" field.</summary>
    public const int VersionMajorFieldNumber = 2;
    private int versionMajor_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int VersionMajor {
      get { return versionMajor_; }
      set {
        versionMajor_ = value;
      }
    }

    /// <summary>Field number for the "version_minor" field.</summary>
    public const int VersionMinorFieldNumber = 3;
    private int versionMinor_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int VersionMinor {
      get { return versionMinor_; }
      set {
        versionMinor_ = value;
      }
    }

    /// <summary>Field number for the "version_build" field.</summary>
    public const int VersionBuildFieldNumber = 4;
    private int versionBuild_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int VersionBuild {
      get { return versionBuild_; }
      set {
        versionBuild_ = value;
      }
    }

    /// <summary>Field number for the "raw_version" field.</summary>
    public const int RawVersionFieldNumber = 5;
    private string rawVersion_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string RawVersion {
      get { return rawVersion_; }
      set {
        rawVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "hardware_compatibility" field.</summary>
    public const int HardwareCompatibilityFieldNumber = 6;
    /// <summary>
    /// The codec carries tag 50, which is (6 &lt;&lt; 3) | 2: field 6 with the length-delimited
    /// wire type.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_hardwareCompatibility_codec
        = pb::FieldCodec.ForString(50);
    /// <summary>
    /// The field is readonly and has no setter, so callers change the list in place with Add, Clear
    /// and similar calls.
    /// </summary>
    private readonly pbc::RepeatedField<string> hardwareCompatibility_ = new pbc::RepeatedField<string>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<string> HardwareCompatibility {
      get { return hardwareCompatibility_; }
    }

    /// <summary>Field number for the "validation_hash" field.</summary>
    public const int ValidationHashFieldNumber = 7;
    private string validationHash_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ValidationHash {
      get { return validationHash_; }
      set {
        validationHash_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast yields null for any other type, and the typed overload returns false for null.
      return Equals(other as OfflineLockFirmwareProto);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(OfflineLockFirmwareProto other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Name != other.Name) return false;
      if (VersionMajor != other.VersionMajor) return false;
      if (VersionMinor != other.VersionMinor) return false;
      if (VersionBuild != other.VersionBuild) return false;
      if (RawVersion != other.RawVersion) return false;
      // RepeatedField equality compares the elements in order, so the same strings in a different
      // order count as unequal.
      if(!hardwareCompatibility_.Equals(other.hardwareCompatibility_)) return false;
      if (ValidationHash != other.ValidationHash) return false;
      // The unknown fields are compared as well, so two messages with identical known fields but
      // different unrecognised data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Fields at their default value add nothing to the hash, in line with Equals, which treats
      // defaults the same whether they were set or never set.
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (VersionMajor != 0) hash ^= VersionMajor.GetHashCode();
      if (VersionMinor != 0) hash ^= VersionMinor.GetHashCode();
      if (VersionBuild != 0) hash ^= VersionBuild.GetHashCode();
      if (RawVersion.Length != 0) hash ^= RawVersion.GetHashCode();
      hash ^= hardwareCompatibility_.GetHashCode();
      if (ValidationHash.Length != 0) hash ^= ValidationHash.GetHashCode();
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
      // WriteRawMessage calls back into InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag byte is (field number << 3) | wire type. Here 10 = (1 << 3) | 2, a
      // length-delimited string. Default values are skipped entirely.
      if (Name.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Name);
      }
      if (VersionMajor != 0) {
        // 16 = (2 << 3) | 0 marks a varint. Tags 24 and 32 follow the same pattern for fields 3
        // and 4.
        output.WriteRawTag(16);
        output.WriteInt32(VersionMajor);
      }
      if (VersionMinor != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(VersionMinor);
      }
      if (VersionBuild != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(VersionBuild);
      }
      if (RawVersion.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(RawVersion);
      }
      // Every element is written with its own tag 50. An empty list writes nothing.
      hardwareCompatibility_.WriteTo(ref output, _repeated_hardwareCompatibility_codec);
      if (ValidationHash.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(ValidationHash);
      }
      // The unknown fields go out after the known ones, which keeps data this type does not
      // recognise through a read-write cycle.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Name.Length != 0) {
        // Each tag takes one byte because field numbers up to 15 fit in a single tag byte.
        // ComputeStringSize counts the length prefix plus the UTF-8 bytes, so "ab" costs 1 + 1 + 2
        // = 4 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (VersionMajor != 0) {
        // Int32 values are varints. For example, 300 costs 1 + 2 = 3 bytes, and any negative value
        // costs 1 + 10 = 11 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VersionMajor);
      }
      if (VersionMinor != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VersionMinor);
      }
      if (VersionBuild != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VersionBuild);
      }
      if (RawVersion.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(RawVersion);
      }
      // Includes one tag byte for each element, plus each element's length prefix and data.
      size += hardwareCompatibility_.CalculateSize(_repeated_hardwareCompatibility_codec);
      if (ValidationHash.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ValidationHash);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(OfflineLockFirmwareProto other) {
      // Merging null changes nothing.
      if (other == null) {
        return;
      }
      // Only values that differ from the default overwrite this message. A zero or empty value in
      // other therefore cannot clear a value that is set here.
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.VersionMajor != 0) {
        VersionMajor = other.VersionMajor;
      }
      if (other.VersionMinor != 0) {
        VersionMinor = other.VersionMinor;
      }
      if (other.VersionBuild != 0) {
        VersionBuild = other.VersionBuild;
      }
      if (other.RawVersion.Length != 0) {
        RawVersion = other.RawVersion;
      }
      // The other message's entries are appended, not substituted. Merging the same message twice
      // duplicates its entries.
      hardwareCompatibility_.Add(other.hardwareCompatibility_);
      if (other.ValidationHash.Length != 0) {
        ValidationHash = other.ValidationHash;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage calls back into InternalMergeFrom. Because existing values are not cleared
      // first, parsing into a populated message merges with it.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0)
      {
      switch(tag) {
          default:
            // Any tag not listed below, including a known field number with an unexpected wire
            // type, is stored rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If a scalar field appears more than once, the last value read wins.
            Name = input.ReadString();
            break;
          }
          case 16: {
            VersionMajor = input.ReadInt32();
            break;
          }
          case 24: {
            VersionMinor = input.ReadInt32();
            break;
          }
          case 32: {
            VersionBuild = input.ReadInt32();
            break;
          }
          case 42: {
            RawVersion = input.ReadString();
            break;
          }
          case 50: {
            // Each occurrence of tag 50 appends one string to the list.
            hardwareCompatibility_.AddEntriesFrom(ref input, _repeated_hardwareCompatibility_codec);
            break;
          }
          case 58: {
            ValidationHash = input.ReadString();
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
