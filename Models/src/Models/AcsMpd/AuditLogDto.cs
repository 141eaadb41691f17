#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {
#region Messages
/// <summary>
/// Represents audit log details.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class AuditLogDto : pb::IMessage<AuditLogDto>
    , global::System.IEquatable<AuditLogDto>
#if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    , pb::IBufferMessage
#endif
{
  private static readonly pb::MessageParser<AuditLogDto> _parser = new pb::MessageParser<AuditLogDto>(() => new AuditLogDto());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<AuditLogDto> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[119]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AuditLogDto() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AuditLogDto(AuditLogDto other) : this() {
    auditLogId_ = other.auditLogId_;
    eventCodeId_ = other.eventCodeId_;
    eventCodeName_ = other.eventCodeName_;
    eventCodeNumber_ = other.eventCodeNumber_;
    eventDetailCode_ = other.eventDetailCode_;
    eventCodeTypeString_ = other.eventCodeTypeString_;
    eventDateTime_ = other.eventDateTime_;
    eventHashString_ = other.eventHashString_;
    eventSourceTypeString_ = other.eventSourceTypeString_;
    sourceCredentialId_ = other.sourceCredentialId_;
    sourceCredentialUserId_ = other.sourceCredentialUserId_;
    sourceUserDisplayName_ = other.sourceUserDisplayName_;
    sourceEntityId_ = other.sourceEntityId_;
    sourceEntityName_ = other.sourceEntityName_;
    createdDateTime_ = other.createdDateTime_;
    eventDateTimeAtAcsString_ = other.eventDateTimeAtAcsString_;
    createdDateTimeAtAcsString_ = other.createdDateTimeAtAcsString_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public AuditLogDto Clone() {
    return new AuditLogDto(this);
  }

  /// <summary>Field number for the "auditLogId" field.</summary>
  public const int AuditLogIdFieldNumber = 1;
  private int auditLogId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int AuditLogId {
    get { return auditLogId_; }
    set {
      auditLogId_ = value;
    }
  }

  /// <summary>Field number for the "eventCodeId" field.</summary>
  public const int EventCodeIdFieldNumber = 2;
  private int eventCodeId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int EventCodeId {
    get { return eventCodeId_; }
    set {
      eventCodeId_ = value;
    }
  }

  /// <summary>Field number for the "eventCodeName" field.</summary>
  public const int EventCodeNameFieldNumber = 3;
  private string eventCodeName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string EventCodeName {
    get { return eventCodeName_; }
    set {
      eventCodeName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "eventCodeNumber" field.</summary>
  public const int EventCodeNumberFieldNumber = 4;
  private int eventCodeNumber_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int EventCodeNumber {
    get { return eventCodeNumber_; }
    set {
      eventCodeNumber_ = value;
    }
  }

  /// <summary>Field number for the "eventDetailCode" field.</summary>
  public const int EventDetailCodeFieldNumber = 5;
  private string eventDetailCode_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string EventDetailCode {
    get { return eventDetailCode_; }
    set {
      eventDetailCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "eventCodeTypeString" field.</summary>
  public const int EventCodeTypeStringFieldNumber = 6;
  private string eventCodeTypeString_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string EventCodeTypeString {
    get { return eventCodeTypeString_; }
    set {
      eventCodeTypeString_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "eventDateTime" field.</summary>
  public const int EventDateTimeFieldNumber = 7;
  private ulong eventDateTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ulong EventDateTime {
    get { return eventDateTime_; }
    set {
      eventDateTime_ = value;
    }
  }

  /// <summary>Field number for the "eventHashString" field.</summary>
  public const int EventHashStringFieldNumber = 8;
  private string eventHashString_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string EventHashString {
    get { return eventHashString_; }
    set {
      eventHashString_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "eventSourceTypeString" field.</summary>
  public const int EventSourceTypeStringFieldNumber = 9;
  private string eventSourceTypeString_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string EventSourceTypeString {
    get { return eventSourceTypeString_; }
    set {
      eventSourceTypeString_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "sourceCredentialId" field.</summary>
  public const int SourceCredentialIdFieldNumber = 10;
  private int sourceCredentialId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int SourceCredentialId {
    get { return sourceCredentialId_; }
    set {
      sourceCredentialId_ = value;
    }
  }

  /// <summary>Field number for the "sourceCredentialUserId" field.</summary>
  public const int SourceCredentialUserIdFieldNumber = 11;
  private int sourceCredentialUserId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int SourceCredentialUserId {
    get { return sourceCredentialUserId_; }
    set {
      sourceCredentialUserId_ = value;
    }
  }

  /// <summary>Field number for the "sourceUserDisplayName" field.</summary>
  public const int SourceUserDisplayNameFieldNumber = 12;
  private string sourceUserDisplayName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string SourceUserDisplayName {
    get { return sourceUserDisplayName_; }
    set {
      sourceUserDisplayName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "sourceEntityId" field.</summary>
  public const int SourceEntityIdFieldNumber = 13;
  private int sourceEntityId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int SourceEntityId {
    get { return sourceEntityId_; }
    set {
      sourceEntityId_ = value;
    }
  }

  /// <summary>Field number for the "sourceEntityName" field.</summary>
  public const int SourceEntityNameFieldNumber = 14;
  private string sourceEntityName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string SourceEntityName {
    get { return sourceEntityName_; }
    set {
      sourceEntityName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "createdDateTime" field.</summary>
  public const int CreatedDateTimeFieldNumber = 15;
  private ulong createdDateTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ulong CreatedDateTime {
    get { return createdDateTime_; }
    set {
      createdDateTime_ = value;
    }
  }

  /// <summary>Field number for the "eventDateTimeAtAcsString" field.</summary>
  public const int EventDateTimeAtAcsStringFieldNumber = 16;
  private string eventDateTimeAtAcsString_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string EventDateTimeAtAcsString {
    get { return eventDateTimeAtAcsString_; }
    set {
      eventDateTimeAtAcsString_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "createdDateTimeAtAcsString" field.</summary>
  public const int CreatedDateTimeAtAcsStringFieldNumber = 17;
  private string createdDateTimeAtAcsString_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string CreatedDateTimeAtAcsString {
    get { return createdDateTimeAtAcsString_; }
    set {
      createdDateTimeAtAcsString_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as AuditLogDto);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(AuditLogDto other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (AuditLogId != other.AuditLogId) return false;
    if (EventCodeId != other.EventCodeId) return false;
    if (EventCodeName != other.EventCodeName) return false;
    if (EventCodeNumber != other.EventCodeNumber) return false;
    if (EventDetailCode != other.EventDetailCode) return false;
    if (EventCodeTypeString != other.EventCodeTypeString) return false;
    if (EventDateTime != other.EventDateTime) return false;
    if (EventHashString != other.EventHashString) return false;
    if (EventSourceTypeString != other.EventSourceTypeString) return false;
    if (SourceCredentialId != other.SourceCredentialId) return false;
    if (SourceCredentialUserId != other.SourceCredentialUserId) return false;
    if (SourceUserDisplayName != other.SourceUserDisplayName) return false;
    if (SourceEntityId != other.SourceEntityId) return false;
    if (SourceEntityName != other.SourceEntityName) return false;
    if (CreatedDateTime != other.CreatedDateTime) return false;
    if (EventDateTimeAtAcsString != other.EventDateTimeAtAcsString) return false;
    if (CreatedDateTimeAtAcsString != other.CreatedDateTimeAtAcsString) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    if (AuditLogId != 0) hash ^= AuditLogId.GetHashCode();
    if (EventCodeId != 0) hash ^= EventCodeId.GetHashCode();
    if (EventCodeName.Length != 0) hash ^= EventCodeName.GetHashCode();
    if (EventCodeNumber != 0) hash ^= EventCodeNumber.GetHashCode();
    if (EventDetailCode.Length != 0) hash ^= EventDetailCode.GetHashCode();
    if (EventCodeTypeString.Length != 0) hash ^= EventCodeTypeString.GetHashCode();
    if (EventDateTime != 0UL) hash ^= EventDateTime.GetHashCode();
    if (EventHashString.Length != 0) hash ^= EventHashString.GetHashCode();
    if (EventSourceTypeString.Length != 0) hash ^= EventSourceTypeString.GetHashCode();
    if (SourceCredentialId != 0) hash ^= SourceCredentialId.GetHashCode();
    if (SourceCredentialUserId != 0) hash ^= SourceCredentialUserId.GetHashCode();
    if (SourceUserDisplayName.Length != 0) hash ^= SourceUserDisplayName.GetHashCode();
    if (SourceEntityId != 0) hash ^= SourceEntityId.GetHashCode();
    if (SourceEntityName.Length != 0) hash ^= SourceEntityName.GetHashCode();
    if (CreatedDateTime != 0UL) hash ^= CreatedDateTime.GetHashCode();
    if (EventDateTimeAtAcsString.Length != 0) hash ^= EventDateTimeAtAcsString.GetHashCode();
    if (CreatedDateTimeAtAcsString.Length != 0) hash ^= CreatedDateTimeAtAcsString.GetHashCode();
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
    if (AuditLogId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(AuditLogId);
    }
    if (EventCodeId != 0) {
      output.WriteRawTag(EventDateTimeAtAcsStringFieldNumber);
      output.WriteInt32(EventCodeId);
    }
    if (EventCodeName.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(EventCodeName);
    }
    if (EventCodeNumber != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(EventCodeNumber);
    }
    if (EventDetailCode.Length != 0) {
      output.WriteRawTag(42);
      output.WriteString(EventDetailCode);
    }
    if (EventCodeTypeString.Length != 0) {
      output.WriteRawTag(50);
      output.WriteString(EventCodeTypeString);
    }
    if (EventDateTime != 0UL) {
      output.WriteRawTag(56);
      output.WriteUInt64(EventDateTime);
    }
    if (EventHashString.Length != 0) {
      output.WriteRawTag(66);
      output.WriteString(EventHashString);
    }
    if (EventSourceTypeString.Length != 0) {
      output.WriteRawTag(74);
      output.WriteString(EventSourceTypeString);
    }
    if (SourceCredentialId != 0) {
      output.WriteRawTag(80);
      output.WriteInt32(SourceCredentialId);
    }
    if (SourceCredentialUserId != 0) {
      output.WriteRawTag(88);
      output.WriteInt32(SourceCredentialUserId);
    }
    if (SourceUserDisplayName.Length != 0) {
      output.WriteRawTag(98);
      output.WriteString(SourceUserDisplayName);
    }
    if (SourceEntityId != 0) {
      output.WriteRawTag(104);
      output.WriteInt32(SourceEntityId);
    }
    if (SourceEntityName.Length != 0) {
      output.WriteRawTag(114);
      output.WriteString(SourceEntityName);
    }
    if (CreatedDateTime != 0UL) {
      output.WriteRawTag(120);
      output.WriteUInt64(CreatedDateTime);
    }
    if (EventDateTimeAtAcsString.Length != 0) {
      output.WriteRawTag(130, 1);
      output.WriteString(EventDateTimeAtAcsString);
    }
    if (CreatedDateTimeAtAcsString.Length != 0) {
      output.WriteRawTag(138, 1);
      output.WriteString(CreatedDateTimeAtAcsString);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (AuditLogId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(AuditLogId);
    }
    if (EventCodeId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EventCodeId);
    }
    if (EventCodeName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(EventCodeName);
    }
    if (EventCodeNumber != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EventCodeNumber);
    }
    if (EventDetailCode.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(EventDetailCode);
    }
    if (EventCodeTypeString.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(EventCodeTypeString);
    }
    if (EventDateTime != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EventDateTime);
    }
    if (EventHashString.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(EventHashString);
    }
    if (EventSourceTypeString.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(EventSourceTypeString);
    }
    if (SourceCredentialId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SourceCredentialId);
    }
    if (SourceCredentialUserId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SourceCredentialUserId);
    }
    if (SourceUserDisplayName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceUserDisplayName);
    }
    if (SourceEntityId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SourceEntityId);
    }
    if (SourceEntityName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceEntityName);
    }
    if (CreatedDateTime != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(CreatedDateTime);
    }
    if (EventDateTimeAtAcsString.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(EventDateTimeAtAcsString);
    }
    if (CreatedDateTimeAtAcsString.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(CreatedDateTimeAtAcsString);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(AuditLogDto other) {
    if (other == null) {
      return;
    }
    if (other.AuditLogId != 0) {
      AuditLogId = other.AuditLogId;
    }
    if (other.EventCodeId != 0) {
      EventCodeId = other.EventCodeId;
    }
    if (other.EventCodeName.Length != 0) {
      EventCodeName = other.EventCodeName;
    }
    if (other.EventCodeNumber != 0) {
      EventCodeNumber = other.EventCodeNumber;
    }
    if (other.EventDetailCode.Length != 0) {
      EventDetailCode = other.EventDetailCode;
    }
    if (other.EventCodeTypeString.Length != 0) {
      EventCodeTypeString = other.EventCodeTypeString;
    }
    if (other.EventDateTime != 0UL) {
      EventDateTime = other.EventDateTime;
    }
    if (other.EventHashString.Length != 0) {
      EventHashString = other.EventHashString;
    }
    if (other.EventSourceTypeString.Length != 0) {
      EventSourceTypeString = other.EventSourceTypeString;
    }
    if (other.SourceCredentialId != 0) {
      SourceCredentialId = other.SourceCredentialId;
    }
    if (other.SourceCredentialUserId != 0) {
      SourceCredentialUserId = other.SourceCredentialUserId;
    }
    if (other.SourceUserDisplayName.Length != 0) {
      SourceUserDisplayName = other.SourceUserDisplayName;
    }
    if (other.SourceEntityId != 0) {
      SourceEntityId = other.SourceEntityId;
    }
    if (other.SourceEntityName.Length != 0) {
      SourceEntityName = other.SourceEntityName;
    }
    if (other.CreatedDateTime != 0UL) {
      CreatedDateTime = other.CreatedDateTime;
    }
    if (other.EventDateTimeAtAcsString.Length != 0) {
      EventDateTimeAtAcsString = other.EventDateTimeAtAcsString;
    }
    if (other.CreatedDateTimeAtAcsString.Length != 0) {
      CreatedDateTimeAtAcsString = other.CreatedDateTimeAtAcsString;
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
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          AuditLogId = input.ReadInt32();
          break;
        }
        case 16: {
          EventCodeId = input.ReadInt32();
          break;
        }
        case 26: {
          EventCodeName = input.ReadString();
          break;
        }
        case 32: {
          EventCodeNumber = input.ReadInt32();
          break;
        }
        case 42: {
          EventDetailCode = input.ReadString();
          break;
        }
        case 50: {
          EventCodeTypeString = input.ReadString();
          break;
        }
        case 56: {
          EventDateTime = input.ReadUInt64();
          break;
        }
        case 66: {
          EventHashString = input.ReadString();
          break;
        }
        case 74: {
          EventSourceTypeString = input.ReadString();
          break;
        }
        case 80: {
          SourceCredentialId = input.ReadInt32();
          break;
        }
        case 88: {
          SourceCredentialUserId = input.ReadInt32();
          break;
        }
        case 98: {
          SourceUserDisplayName = input.ReadString();
          break;
        }
        case 104: {
          SourceEntityId = input.ReadInt32();
          break;
        }
        case 114: {
          SourceEntityName = input.ReadString();
          break;
        }
        case 120: {
          CreatedDateTime = input.ReadUInt64();
          break;
        }
        case 130: {
          EventDateTimeAtAcsString = input.ReadString();
          break;
        }
        case 138: {
          CreatedDateTimeAtAcsString = input.ReadString();
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
