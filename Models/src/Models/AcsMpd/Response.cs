/*
 * Defines one protobuf message, Response, holding an MpdId byte string (field 1), an unsigned
 * 64-bit Time (field 2) and 44 optional sub-response messages numbered 3 to 46, each in its own
 * nullable field. Serialising goes WriteTo → InternalWriteTo, which writes only present fields in
 * ascending number order, and CalculateSize must predict exactly those bytes. Parsing goes Parser
 * or MergeFrom(CodedInputStream) → InternalMergeFrom, which dispatches on each tag and keeps
 * unrecognised tags in _unknownFields so they are written back later. Clone, Equals, GetHashCode
 * and MergeFrom(Response) walk the same field set, and nothing here limits how many sub-responses
 * are set at once.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

  /// <summary>
  /// Implements IMessage&lt;Response&gt; for the general protobuf API and IBufferMessage so the
  /// span-based writer and parser can call InternalWriteTo and InternalMergeFrom directly. The
  /// class is sealed, so those two paths and the size calculation never meet a subclass with extra
  /// fields they would not know about.
  /// </summary>
  public sealed class Response : pb::IMessage<Response>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser for all callers. Its factory lambda makes a fresh, empty Response for
    /// every parse, and the parser then fills that instance through MergeFrom, so parsed messages
    /// never share state with each other or with this static.
    /// </summary>
    private static readonly pb::MessageParser<Response> _parser = new pb::MessageParser<Response>(() => new Response());
    /// <summary>
    /// Stays null until a tag with no matching case is read or merged in. It holds such fields so
    /// that a payload from a different schema survives a parse-and-write round trip. Every method
    /// that touches it checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// This is the entry point for decoding bytes: Parser.ParseFrom builds a Response through the
    /// factory above and fills it via InternalMergeFrom, so any change to how fields are read
    /// belongs in that method, not here.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Response> Parser { get { return _parser; } }

    /// <summary>
    /// Looks up reflection metadata by position 5 in the file descriptor's message list. The index
    /// ties this class to the order of messages in that list, and reflection-based code such as the
    /// JsonFormatter used by ToString reads field names through it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[5]; }
    }

    /// <summary>
    /// Explicit IMessage implementation that returns the same static descriptor, so code that holds
    /// only the interface gets the same metadata as code that holds the concrete type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Response() {
    }

    /// <summary>
    /// Deep copy constructor. Scalars are assigned and each non-null sub-message is copied through
    /// its own Clone, so later edits to the copy do not reach the original. A null field stays
    /// null, which keeps absent fields absent in the copy.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Response(Response other) : this() {
      // ByteString is immutable in Google.Protobuf, so sharing the reference gives the copy an
      // independent value without copying bytes.
      mpdId_ = other.mpdId_;
      time_ = other.time_;
      // The null test matters: calling Clone on an absent field would throw, and replacing null
      // with an empty instance would make the field present and change output, equality and hash.
      getAcsTimeResponse_ = other.getAcsTimeResponse_ != null ? other.getAcsTimeResponse_.Clone() : null;
      getHasChangesResponse_ = other.getHasChangesResponse_ != null ? other.getHasChangesResponse_.Clone() : null;
      getOperatorSettingsResponse_ = other.getOperatorSettingsResponse_ != null ? other.getOperatorSettingsResponse_.Clone() : null;
      getAllLockIdsResponse_ = other.getAllLockIdsResponse_ != null ? other.getAllLockIdsResponse_.Clone() : null;
      pushLockStatusResponse_ = other.pushLockStatusResponse_ != null ? other.pushLockStatusResponse_.Clone() : null;
      getLockUpdateInfoResponse_ = other.getLockUpdateInfoResponse_ != null ? other.getLockUpdateInfoResponse_.Clone() : null;
      pushAuditInfoResponse_ = other.pushAuditInfoResponse_ != null ? other.pushAuditInfoResponse_.Clone() : null;
      getHasSupportForCredentialsResponse_ = other.getHasSupportForCredentialsResponse_ != null ? other.getHasSupportForCredentialsResponse_.Clone() : null;
      getPendingCredentialsResponse_ = other.getPendingCredentialsResponse_ != null ? other.getPendingCredentialsResponse_.Clone() : null;
      getCredentialUserInfoResponse_ = other.getCredentialUserInfoResponse_ != null ? other.getCredentialUserInfoResponse_.Clone() : null;
      getCardUpdatesResponse_ = other.getCardUpdatesResponse_ != null ? other.getCardUpdatesResponse_.Clone() : null;
      getWipedCardResponse_ = other.getWipedCardResponse_ != null ? other.getWipedCardResponse_.Clone() : null;
      getCardUpdatesForPendingCredentialResponse_ = other.getCardUpdatesForPendingCredentialResponse_ != null ? other.getCardUpdatesForPendingCredentialResponse_.Clone() : null;
      getUserImageResponse_ = other.getUserImageResponse_ != null ? other.getUserImageResponse_.Clone() : null;
      pushLockFactoryResetResponse_ = other.pushLockFactoryResetResponse_ != null ? other.pushLockFactoryResetResponse_.Clone() : null;
      getHasSupportForLockFactoryResetResponse_ = other.getHasSupportForLockFactoryResetResponse_ != null ? other.getHasSupportForLockFactoryResetResponse_.Clone() : null;
      getSupportAndClaimsResponse_ = other.getSupportAndClaimsResponse_ != null ? other.getSupportAndClaimsResponse_.Clone() : null;
      getAllLiteUsersResponse_ = other.getAllLiteUsersResponse_ != null ? other.getAllLiteUsersResponse_.Clone() : null;
      getMpdUserResponse_ = other.getMpdUserResponse_ != null ? other.getMpdUserResponse_.Clone() : null;
      getMpdUserImageResponse_ = other.getMpdUserImageResponse_ != null ? other.getMpdUserImageResponse_.Clone() : null;
      saveMpdUserResponse_ = other.saveMpdUserResponse_ != null ? other.saveMpdUserResponse_.Clone() : null;
      removeMpdUserResponse_ = other.removeMpdUserResponse_ != null ? other.removeMpdUserResponse_.Clone() : null;
      getMpdCredentialResponse_ = other.getMpdCredentialResponse_ != null ? other.getMpdCredentialResponse_.Clone() : null;
      saveMpdCredentialResponse_ = other.saveMpdCredentialResponse_ != null ? other.saveMpdCredentialResponse_.Clone() : null;
      removeMpdCredentialResponse_ = other.removeMpdCredentialResponse_ != null ? other.removeMpdCredentialResponse_.Clone() : null;
      saveMpdPrivilegeItemResponse_ = other.saveMpdPrivilegeItemResponse_ != null ? other.saveMpdPrivilegeItemResponse_.Clone() : null;
      removeMpdPrivilegeItemResponse_ = other.removeMpdPrivilegeItemResponse_ != null ? other.removeMpdPrivilegeItemResponse_.Clone() : null;
      saveAssignedAccessProfileItemResponse_ = other.saveAssignedAccessProfileItemResponse_ != null ? other.saveAssignedAccessProfileItemResponse_.Clone() : null;
      removeAssignedAccessProfileItemResponse_ = other.removeAssignedAccessProfileItemResponse_ != null ? other.removeAssignedAccessProfileItemResponse_.Clone() : null;
      getAllLiteGenericItemsResponse_ = other.getAllLiteGenericItemsResponse_ != null ? other.getAllLiteGenericItemsResponse_.Clone() : null;
      remoteDoorResponse_ = other.remoteDoorResponse_ != null ? other.remoteDoorResponse_.Clone() : null;
      getRemoteDoorCommandStatusResponse_ = other.getRemoteDoorCommandStatusResponse_ != null ? other.getRemoteDoorCommandStatusResponse_.Clone() : null;
      getDoorStateResponse_ = other.getDoorStateResponse_ != null ? other.getDoorStateResponse_.Clone() : null;
      getDoorIsConnectableResponse_ = other.getDoorIsConnectableResponse_ != null ? other.getDoorIsConnectableResponse_.Clone() : null;
      getAllLitePendingControllersResponse_ = other.getAllLitePendingControllersResponse_ != null ? other.getAllLitePendingControllersResponse_.Clone() : null;
      getAllLiteControllersResponse_ = other.getAllLiteControllersResponse_ != null ? other.getAllLiteControllersResponse_.Clone() : null;
      identifyControllerResponse_ = other.identifyControllerResponse_ != null ? other.identifyControllerResponse_.Clone() : null;
      allowControllerRespResponse_ = other.allowControllerRespResponse_ != null ? other.allowControllerRespResponse_.Clone() : null;
      bindControllerResponse_ = other.bindControllerResponse_ != null ? other.bindControllerResponse_.Clone() : null;
      reassignControllerResponse_ = other.reassignControllerResponse_ != null ? other.reassignControllerResponse_.Clone() : null;
      getControllerAcsAuthInfoResponse_ = other.getControllerAcsAuthInfoResponse_ != null ? other.getControllerAcsAuthInfoResponse_.Clone() : null;
      getEventCodesResponse_ = other.getEventCodesResponse_ != null ? other.getEventCodesResponse_.Clone() : null;
      searchAuditsResponse_ = other.searchAuditsResponse_ != null ? other.searchAuditsResponse_.Clone() : null;
      downloadCsvFromSearchResponse_ = other.downloadCsvFromSearchResponse_ != null ? other.downloadCsvFromSearchResponse_.Clone() : null;
      // The unknown fields are copied too, so the clone serialises to the same bytes as the
      // source, including data this schema does not recognise.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Public cloning entry point. It runs the copy constructor above, so the result shares no
    /// mutable sub-message with this instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Response Clone() {
      return new Response(this);
    }

    /// <summary>Field number for the "MpdId" field.</summary>
    public const int MpdIdFieldNumber = 1;
    /// <summary>
    /// Field 1, wire type 2 (length-delimited), so its tag is 1*8+2=10. It starts as
    /// ByteString.Empty rather than null, and the .Length checks in GetHashCode, InternalWriteTo,
    /// CalculateSize and MergeFrom rely on that, so an empty value and "unset" are the same state.
    /// </summary>
    private pb::ByteString mpdId_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString MpdId {
      get { return mpdId_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, which keeps the never-null rule for
        // mpdId_. To clear the field, assign ByteString.Empty; it then stops being written, hashed
        // or merged.
        mpdId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Time" field.</summary>
    public const int TimeFieldNumber = 2;
    /// <summary>
    /// Field 2, wire type 0 (varint), so its tag is 2*8+0=16. Zero is the default and is never
    /// written. A value of 300 is written as tag 16 followed by the two varint bytes 0xAC 0x02,
    /// three bytes in all.
    /// </summary>
    private ulong time_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ulong Time {
      get { return time_; }
      set {
        // No check is made: every ulong is accepted, and setting 0 makes the field look unset to
        // serialisation, hashing and merging.
        time_ = value;
      }
    }

    /// <summary>Field number for the "GetAcsTimeResponse" field.</summary>
    public const int GetAcsTimeResponseFieldNumber = 3;
    /// <summary>
    /// Field 3, length-delimited, so its tag is 3*8+2=26: one byte on the wire, matched by case 26
    /// when parsing. Null is the only absent state, and InternalWriteTo, CalculateSize, Equals and
    /// GetHashCode all test this backing field for null, not for emptiness.
    /// </summary>
    private global::Models.AcsMpd.GetAcsTimeResponse getAcsTimeResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetAcsTimeResponse GetAcsTimeResponse {
      get { return getAcsTimeResponse_; }
      set {
        // Assigning null clears the field. Assigning an empty instance makes it present, and it is
        // then written as tag 26 followed by a zero length. Assigning another Response's
        // sub-message stores that same reference, so both messages then share it.
        getAcsTimeResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetHasChangesResponse" field.</summary>
    public const int GetHasChangesResponseFieldNumber = 4;
    /// <summary>
    /// Field 4, tag 4*8+2=34. An instance with no fields set still counts as present: it is written
    /// as the bytes 34, 0 (tag plus zero length) and adds 2 bytes in CalculateSize.
    /// </summary>
    private global::Models.AcsMpd.GetHasChangesResponse getHasChangesResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetHasChangesResponse GetHasChangesResponse {
      get { return getHasChangesResponse_; }
      set {
        getHasChangesResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetOperatorSettingsResponse" field.</summary>
    public const int GetOperatorSettingsResponseFieldNumber = 5;
    /// <summary>
    /// Field 5, tag 42. Clone copies it through its own Clone, MergeFrom creates it on demand, and
    /// the parser does the same on case 42, so none of these paths shares an instance with another
    /// Response.
    /// </summary>
    private global::Models.AcsMpd.GetOperatorSettingsResponse getOperatorSettingsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetOperatorSettingsResponse GetOperatorSettingsResponse {
      get { return getOperatorSettingsResponse_; }
      set {
        getOperatorSettingsResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetAllLockIdsResponse" field.</summary>
    public const int GetAllLockIdsResponseFieldNumber = 6;
    /// <summary>
    /// Field 6, tag 50. If a buffer carries tag 50 twice, the second body is merged into the
    /// instance built from the first. Values from the later copy win, and values the later copy
    /// omits remain.
    /// </summary>
    private global::Models.AcsMpd.GetAllLockIdsResponse getAllLockIdsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetAllLockIdsResponse GetAllLockIdsResponse {
      get { return getAllLockIdsResponse_; }
      set {
        getAllLockIdsResponse_ = value;
      }
    }

    /// <summary>Field number for the "PushLockStatusResponse" field.</summary>
    public const int PushLockStatusResponseFieldNumber = 7;
    /// <summary>
    /// Field 7, tag 58. Like every sub-message here it is not part of a oneof, so the code lets it
    /// be set alongside any of the other 43 sub-responses, and each present one is written and
    /// sized independently.
    /// </summary>
    private global::Models.AcsMpd.PushLockStatusResponse pushLockStatusResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.PushLockStatusResponse PushLockStatusResponse {
      get { return pushLockStatusResponse_; }
      set {
        pushLockStatusResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetLockUpdateInfoResponse" field.</summary>
    public const int GetLockUpdateInfoResponseFieldNumber = 8;
    /// <summary>
    /// Field 8, tag 8*8+2=66, still below 128 and therefore a single tag byte. The 1 that
    /// CalculateSize adds for this field relies on that.
    /// </summary>
    private global::Models.AcsMpd.GetLockUpdateInfoResponse getLockUpdateInfoResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetLockUpdateInfoResponse GetLockUpdateInfoResponse {
      get { return getLockUpdateInfoResponse_; }
      set {
        getLockUpdateInfoResponse_ = value;
      }
    }

    /// <summary>Field number for the "PushAuditInfoResponse" field.</summary>
    public const int PushAuditInfoResponseFieldNumber = 9;
    /// <summary>
    /// Field 9, tag 74. Equals compares it with object.Equals: null against null matches, null
    /// against any instance does not, and two instances are compared by their own Equals.
    /// </summary>
    private global::Models.AcsMpd.PushAuditInfoResponse pushAuditInfoResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.PushAuditInfoResponse PushAuditInfoResponse {
      get { return pushAuditInfoResponse_; }
      set {
        pushAuditInfoResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetHasSupportForCredentialsResponse" field.</summary>
    public const int GetHasSupportForCredentialsResponseFieldNumber = 10;
    /// <summary>
    /// Field 10, tag 82. Setting the property to null removes it from output, hash and equality at
    /// once, because all three branch on this field being null.
    /// </summary>
    private global::Models.AcsMpd.GetHasSupportForCredentialsResponse getHasSupportForCredentialsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetHasSupportForCredentialsResponse GetHasSupportForCredentialsResponse {
      get { return getHasSupportForCredentialsResponse_; }
      set {
        getHasSupportForCredentialsResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetPendingCredentialsResponse" field.</summary>
    public const int GetPendingCredentialsResponseFieldNumber = 11;
    /// <summary>
    /// Field 11, tag 90, matched by case 90 when parsing. The getter returns the stored reference
    /// itself, so changes made through the returned object change this Response.
    /// </summary>
    private global::Models.AcsMpd.GetPendingCredentialsResponse getPendingCredentialsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetPendingCredentialsResponse GetPendingCredentialsResponse {
      get { return getPendingCredentialsResponse_; }
      set {
        getPendingCredentialsResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetCredentialUserInfoResponse" field.</summary>
    public const int GetCredentialUserInfoResponseFieldNumber = 12;
    /// <summary>
    /// Field 12, tag 98. GetHashCode XORs in this message's hash only when the field is non-null,
    /// so an absent field contributes nothing rather than some fixed value.
    /// </summary>
    private global::Models.AcsMpd.GetCredentialUserInfoResponse getCredentialUserInfoResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetCredentialUserInfoResponse GetCredentialUserInfoResponse {
      get { return getCredentialUserInfoResponse_; }
      set {
        getCredentialUserInfoResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetCardUpdatesResponse" field.</summary>
    public const int GetCardUpdatesResponseFieldNumber = 13;
    /// <summary>
    /// Field 13, tag 13*8+2=106, written with WriteRawTag(106) and matched by case 106.
    /// </summary>
    private global::Models.AcsMpd.GetCardUpdatesResponse getCardUpdatesResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetCardUpdatesResponse GetCardUpdatesResponse {
      get { return getCardUpdatesResponse_; }
      set {
        getCardUpdatesResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetWipedCardResponse" field.</summary>
    public const int GetWipedCardResponseFieldNumber = 14;
    /// <summary>
    /// Field 14, tag 114. MergeFrom(Response) leaves this field untouched when the other message
    /// lacks it, so a merge can never set it back to null.
    /// </summary>
    private global::Models.AcsMpd.GetWipedCardResponse getWipedCardResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetWipedCardResponse GetWipedCardResponse {
      get { return getWipedCardResponse_; }
      set {
        getWipedCardResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetCardUpdatesForPendingCredentialResponse" field.</summary>
    public const int GetCardUpdatesForPendingCredentialResponseFieldNumber = 15;
    /// <summary>
    /// Field 15, tag 122, the last field whose tag fits in one varint byte: 15*8+2=122 is below
    /// 128. For that reason fields 3 to 15 add 1 tag byte in CalculateSize.
    /// </summary>
    private global::Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse getCardUpdatesForPendingCredentialResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse GetCardUpdatesForPendingCredentialResponse {
      get { return getCardUpdatesForPendingCredentialResponse_; }
      set {
        getCardUpdatesForPendingCredentialResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetUserImageResponse" field.</summary>
    public const int GetUserImageResponseFieldNumber = 16;
    /// <summary>
    /// Field 16 is the first that needs a two-byte tag: 16*8+2=130 exceeds 127. It is encoded as
    /// 130, 1, that is, the low seven bits 2 with the continuation bit set, then 130&gt;&gt;7=1.
    /// CalculateSize adds 2 for it.
    /// </summary>
    private global::Models.AcsMpd.GetUserImageResponse getUserImageResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetUserImageResponse GetUserImageResponse {
      get { return getUserImageResponse_; }
      set {
        getUserImageResponse_ = value;
      }
    }

    /// <summary>Field number for the "PushLockFactoryResetResponse" field.</summary>
    public const int PushLockFactoryResetResponseFieldNumber = 17;
    /// <summary>
    /// Field 17, tag 138, encoded as the two bytes 138, 1: the low seven bits are 10, adding the
    /// continuation bit 128 gives 138, and 138&gt;&gt;7 is 1.
    /// </summary>
    private global::Models.AcsMpd.PushLockFactoryResetResponse pushLockFactoryResetResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.PushLockFactoryResetResponse PushLockFactoryResetResponse {
      get { return pushLockFactoryResetResponse_; }
      set {
        pushLockFactoryResetResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetHasSupportForLockFactoryResetResponse" field.</summary>
    public const int GetHasSupportForLockFactoryResetResponseFieldNumber = 18;
    /// <summary>
    /// Field 18, tag 146, written as the bytes 146, 1. The parser matches it as case 146, because
    /// ReadTag returns the decoded varint and not the raw bytes.
    /// </summary>
    private global::Models.AcsMpd.GetHasSupportForLockFactoryResetResponse getHasSupportForLockFactoryResetResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetHasSupportForLockFactoryResetResponse GetHasSupportForLockFactoryResetResponse {
      get { return getHasSupportForLockFactoryResetResponse_; }
      set {
        getHasSupportForLockFactoryResetResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetSupportAndClaimsResponse" field.</summary>
    public const int GetSupportAndClaimsResponseFieldNumber = 19;
    /// <summary>
    /// Field 19, tag 154 (bytes 154, 1). As for every sub-message field here, presence depends only
    /// on the reference, never on the content.
    /// </summary>
    private global::Models.AcsMpd.GetSupportAndClaimsResponse getSupportAndClaimsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetSupportAndClaimsResponse GetSupportAndClaimsResponse {
      get { return getSupportAndClaimsResponse_; }
      set {
        getSupportAndClaimsResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetAllLiteUsersResponse" field.</summary>
    public const int GetAllLiteUsersResponseFieldNumber = 20;
    /// <summary>
    /// Field 20, tag 20*8+2=162, written as the bytes 162, 1 and read by case 162.
    /// </summary>
    private global::Models.AcsMpd.GetAllLiteUsersResponse getAllLiteUsersResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetAllLiteUsersResponse GetAllLiteUsersResponse {
      get { return getAllLiteUsersResponse_; }
      set {
        getAllLiteUsersResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetMpdUserResponse" field.</summary>
    public const int GetMpdUserResponseFieldNumber = 21;
    /// <summary>
    /// Field 21, tag 170 (bytes 170, 1). The Clone, MergeFrom and parse paths each create or copy
    /// their own instance for it.
    /// </summary>
    private global::Models.AcsMpd.GetMpdUserResponse getMpdUserResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetMpdUserResponse GetMpdUserResponse {
      get { return getMpdUserResponse_; }
      set {
        getMpdUserResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetMpdUserImageResponse" field.</summary>
    public const int GetMpdUserImageResponseFieldNumber = 22;
    /// <summary>
    /// Field 22, tag 178 (bytes 178, 1). If this field or its number changes, the tag has to be
    /// updated in InternalWriteTo and InternalMergeFrom together, and so does the 2-byte cost in
    /// CalculateSize.
    /// </summary>
    private global::Models.AcsMpd.GetMpdUserImageResponse getMpdUserImageResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetMpdUserImageResponse GetMpdUserImageResponse {
      get { return getMpdUserImageResponse_; }
      set {
        getMpdUserImageResponse_ = value;
      }
    }

    /// <summary>Field number for the "SaveMpdUserResponse" field.</summary>
    public const int SaveMpdUserResponseFieldNumber = 23;
    /// <summary>
    /// Field 23, tag 186 (bytes 186, 1), read by case 186.
    /// </summary>
    private global::Models.AcsMpd.SaveMpdUserResponse saveMpdUserResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.SaveMpdUserResponse SaveMpdUserResponse {
      get { return saveMpdUserResponse_; }
      set {
        saveMpdUserResponse_ = value;
      }
    }

    /// <summary>Field number for the "RemoveMpdUserResponse" field.</summary>
    public const int RemoveMpdUserResponseFieldNumber = 24;
    /// <summary>
    /// Field 24, tag 194 (bytes 194, 1). Equals returns false as soon as this or any earlier field
    /// differs, so later fields are not compared.
    /// </summary>
    private global::Models.AcsMpd.RemoveMpdUserResponse removeMpdUserResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.RemoveMpdUserResponse RemoveMpdUserResponse {
      get { return removeMpdUserResponse_; }
      set {
        removeMpdUserResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetMpdCredentialResponse" field.</summary>
    public const int GetMpdCredentialResponseFieldNumber = 25;
    /// <summary>
    /// Field 25, tag 202 (bytes 202, 1).
    /// </summary>
    private global::Models.AcsMpd.GetMpdCredentialResponse getMpdCredentialResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetMpdCredentialResponse GetMpdCredentialResponse {
      get { return getMpdCredentialResponse_; }
      set {
        getMpdCredentialResponse_ = value;
      }
    }

    /// <summary>Field number for the "SaveMpdCredentialResponse" field.</summary>
    public const int SaveMpdCredentialResponseFieldNumber = 26;
    /// <summary>
    /// Field 26, tag 210 (bytes 210, 1). Its size term is 2 tag bytes plus the length prefix and
    /// body that ComputeMessageSize returns.
    /// </summary>
    private global::Models.AcsMpd.SaveMpdCredentialResponse saveMpdCredentialResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.SaveMpdCredentialResponse SaveMpdCredentialResponse {
      get { return saveMpdCredentialResponse_; }
      set {
        saveMpdCredentialResponse_ = value;
      }
    }

    /// <summary>Field number for the "RemoveMpdCredentialResponse" field.</summary>
    public const int RemoveMpdCredentialResponseFieldNumber = 27;
    /// <summary>
    /// Field 27, tag 218 (bytes 218, 1), read by case 218.
    /// </summary>
    private global::Models.AcsMpd.RemoveMpdCredentialResponse removeMpdCredentialResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.RemoveMpdCredentialResponse RemoveMpdCredentialResponse {
      get { return removeMpdCredentialResponse_; }
      set {
        removeMpdCredentialResponse_ = value;
      }
    }

    /// <summary>Field number for the "SaveMpdPrivilegeItemResponse" field.</summary>
    public const int SaveMpdPrivilegeItemResponseFieldNumber = 28;
    /// <summary>
    /// Field 28, tag 226 (bytes 226, 1).
    /// </summary>
    private global::Models.AcsMpd.SaveMpdPrivilegeItemResponse saveMpdPrivilegeItemResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.SaveMpdPrivilegeItemResponse SaveMpdPrivilegeItemResponse {
      get { return saveMpdPrivilegeItemResponse_; }
      set {
        saveMpdPrivilegeItemResponse_ = value;
      }
    }

    /// <summary>Field number for the "RemoveMpdPrivilegeItemResponse" field.</summary>
    public const int RemoveMpdPrivilegeItemResponseFieldNumber = 29;
    /// <summary>
    /// Field 29, tag 234 (bytes 234, 1). A duplicate tag 234 in the input merges into the existing
    /// instance rather than replacing it.
    /// </summary>
    private global::Models.AcsMpd.RemoveMpdPrivilegeItemResponse removeMpdPrivilegeItemResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.RemoveMpdPrivilegeItemResponse RemoveMpdPrivilegeItemResponse {
      get { return removeMpdPrivilegeItemResponse_; }
      set {
        removeMpdPrivilegeItemResponse_ = value;
      }
    }

    /// <summary>Field number for the "SaveAssignedAccessProfileItemResponse" field.</summary>
    public const int SaveAssignedAccessProfileItemResponseFieldNumber = 30;
    /// <summary>
    /// Field 30, tag 242 (bytes 242, 1), read by case 242.
    /// </summary>
    private global::Models.AcsMpd.SaveAssignedAccessProfileItemResponse saveAssignedAccessProfileItemResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.SaveAssignedAccessProfileItemResponse SaveAssignedAccessProfileItemResponse {
      get { return saveAssignedAccessProfileItemResponse_; }
      set {
        saveAssignedAccessProfileItemResponse_ = value;
      }
    }

    /// <summary>Field number for the "RemoveAssignedAccessProfileItemResponse" field.</summary>
    public const int RemoveAssignedAccessProfileItemResponseFieldNumber = 31;
    /// <summary>
    /// Field 31, tag 250, written as the bytes 250, 1: the low seven bits are 122, plus 128 gives
    /// 250. This is the last tag whose second byte is 1.
    /// </summary>
    private global::Models.AcsMpd.RemoveAssignedAccessProfileItemResponse removeAssignedAccessProfileItemResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.RemoveAssignedAccessProfileItemResponse RemoveAssignedAccessProfileItemResponse {
      get { return removeAssignedAccessProfileItemResponse_; }
      set {
        removeAssignedAccessProfileItemResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetAllLiteGenericItemsResponse" field.</summary>
    public const int GetAllLiteGenericItemsResponseFieldNumber = 32;
    /// <summary>
    /// Field 32, tag 32*8+2=258. The second varint byte rolls over to 2 (258&gt;&gt;7=2), and the
    /// first is 258-256+128=130, giving the bytes 130, 2. The tag still takes only two bytes, since
    /// it is below 16384.
    /// </summary>
    private global::Models.AcsMpd.GetAllLiteGenericItemsResponse getAllLiteGenericItemsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetAllLiteGenericItemsResponse GetAllLiteGenericItemsResponse {
      get { return getAllLiteGenericItemsResponse_; }
      set {
        getAllLiteGenericItemsResponse_ = value;
      }
    }

    /// <summary>Field number for the "RemoteDoorResponse" field.</summary>
    public const int RemoteDoorResponseFieldNumber = 33;
    /// <summary>
    /// Field 33, tag 266, bytes 138, 2 (266-256+128=138).
    /// </summary>
    private global::Models.AcsMpd.RemoteDoorResponse remoteDoorResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.RemoteDoorResponse RemoteDoorResponse {
      get { return remoteDoorResponse_; }
      set {
        remoteDoorResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetRemoteDoorCommandStatusResponse" field.</summary>
    public const int GetRemoteDoorCommandStatusResponseFieldNumber = 34;
    /// <summary>
    /// Field 34, tag 274, bytes 146, 2, read by case 274.
    /// </summary>
    private global::Models.AcsMpd.GetRemoteDoorCommandStatusResponse getRemoteDoorCommandStatusResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetRemoteDoorCommandStatusResponse GetRemoteDoorCommandStatusResponse {
      get { return getRemoteDoorCommandStatusResponse_; }
      set {
        getRemoteDoorCommandStatusResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetDoorStateResponse" field.</summary>
    public const int GetDoorStateResponseFieldNumber = 35;
    /// <summary>
    /// Field 35, tag 282, bytes 154, 2.
    /// </summary>
    private global::Models.AcsMpd.GetDoorStateResponse getDoorStateResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetDoorStateResponse GetDoorStateResponse {
      get { return getDoorStateResponse_; }
      set {
        getDoorStateResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetDoorIsConnectableResponse" field.</summary>
    public const int GetDoorIsConnectableResponseFieldNumber = 36;
    /// <summary>
    /// Field 36, tag 290, bytes 162, 2. CalculateSize counts 2 tag bytes for it, like every field
    /// from 16 up.
    /// </summary>
    private global::Models.AcsMpd.GetDoorIsConnectableResponse getDoorIsConnectableResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetDoorIsConnectableResponse GetDoorIsConnectableResponse {
      get { return getDoorIsConnectableResponse_; }
      set {
        getDoorIsConnectableResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetAllLitePendingControllersResponse" field.</summary>
    public const int GetAllLitePendingControllersResponseFieldNumber = 37;
    /// <summary>
    /// Field 37, tag 298, bytes 170, 2, read by case 298.
    /// </summary>
    private global::Models.AcsMpd.GetAllLitePendingControllersResponse getAllLitePendingControllersResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetAllLitePendingControllersResponse GetAllLitePendingControllersResponse {
      get { return getAllLitePendingControllersResponse_; }
      set {
        getAllLitePendingControllersResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetAllLiteControllersResponse" field.</summary>
    public const int GetAllLiteControllersResponseFieldNumber = 38;
    /// <summary>
    /// Field 38, tag 306, bytes 178, 2.
    /// </summary>
    private global::Models.AcsMpd.GetAllLiteControllersResponse getAllLiteControllersResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetAllLiteControllersResponse GetAllLiteControllersResponse {
      get { return getAllLiteControllersResponse_; }
      set {
        getAllLiteControllersResponse_ = value;
      }
    }

    /// <summary>Field number for the "IdentifyControllerResponse" field.</summary>
    public const int IdentifyControllerResponseFieldNumber = 39;
    /// <summary>
    /// Field 39, tag 314, bytes 186, 2.
    /// </summary>
    private global::Models.AcsMpd.IdentifyControllerResponse identifyControllerResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.IdentifyControllerResponse IdentifyControllerResponse {
      get { return identifyControllerResponse_; }
      set {
        identifyControllerResponse_ = value;
      }
    }

    /// <summary>Field number for the "AllowControllerRespResponse" field.</summary>
    public const int AllowControllerRespResponseFieldNumber = 40;
    /// <summary>
    /// Field 40, tag 322, bytes 194, 2, read by case 322.
    /// </summary>
    private global::Models.AcsMpd.AllowControllerRespResponse allowControllerRespResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.AllowControllerRespResponse AllowControllerRespResponse {
      get { return allowControllerRespResponse_; }
      set {
        allowControllerRespResponse_ = value;
      }
    }

    /// <summary>Field number for the "BindControllerResponse" field.</summary>
    public const int BindControllerResponseFieldNumber = 41;
    /// <summary>
    /// Field 41, tag 330, bytes 202, 2.
    /// </summary>
    private global::Models.AcsMpd.BindControllerResponse bindControllerResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.BindControllerResponse BindControllerResponse {
      get { return bindControllerResponse_; }
      set {
        bindControllerResponse_ = value;
      }
    }

    /// <summary>Field number for the "ReassignControllerResponse" field.</summary>
    public const int ReassignControllerResponseFieldNumber = 42;
    /// <summary>
    /// Field 42, tag 338, bytes 210, 2.
    /// </summary>
    private global::Models.AcsMpd.ReassignControllerResponse reassignControllerResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.ReassignControllerResponse ReassignControllerResponse {
      get { return reassignControllerResponse_; }
      set {
        reassignControllerResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetControllerAcsAuthInfoResponse" field.</summary>
    public const int GetControllerAcsAuthInfoResponseFieldNumber = 43;
    /// <summary>
    /// Field 43, tag 346, bytes 218, 2, read by case 346.
    /// </summary>
    private global::Models.AcsMpd.GetControllerAcsAuthInfoResponse getControllerAcsAuthInfoResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetControllerAcsAuthInfoResponse GetControllerAcsAuthInfoResponse {
      get { return getControllerAcsAuthInfoResponse_; }
      set {
        getControllerAcsAuthInfoResponse_ = value;
      }
    }

    /// <summary>Field number for the "GetEventCodesResponse" field.</summary>
    public const int GetEventCodesResponseFieldNumber = 44;
    /// <summary>
    /// Field 44, tag 354, bytes 226, 2.
    /// </summary>
    private global::Models.AcsMpd.GetEventCodesResponse getEventCodesResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.GetEventCodesResponse GetEventCodesResponse {
      get { return getEventCodesResponse_; }
      set {
        getEventCodesResponse_ = value;
      }
    }

    /// <summary>Field number for the "SearchAuditsResponse" field.</summary>
    public const int SearchAuditsResponseFieldNumber = 45;
    /// <summary>
    /// Field 45, tag 362, bytes 234, 2.
    /// </summary>
    private global::Models.AcsMpd.SearchAuditsResponse searchAuditsResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.SearchAuditsResponse SearchAuditsResponse {
      get { return searchAuditsResponse_; }
      set {
        searchAuditsResponse_ = value;
      }
    }

    /// <summary>Field number for the "DownloadCsvFromSearchResponse" field.</summary>
    public const int DownloadCsvFromSearchResponseFieldNumber = 46;
    /// <summary>
    /// Field 46, the highest field number: tag 46*8+2=370, written as the bytes 242, 2
    /// (370-256+128=242, 370&gt;&gt;7=2) and matched by the last case in InternalMergeFrom.
    /// </summary>
    private global::Models.AcsMpd.DownloadCsvFromSearchResponse downloadCsvFromSearchResponse_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.AcsMpd.DownloadCsvFromSearchResponse DownloadCsvFromSearchResponse {
      get { return downloadCsvFromSearchResponse_; }
      set {
        downloadCsvFromSearchResponse_ = value;
      }
    }

    /// <summary>
    /// The "as" cast yields null for any object that is not a Response, and the typed overload then
    /// returns false for it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as Response);
    }

    /// <summary>
    /// Value equality over every field plus the unknown fields. A null argument is unequal, the
    /// same reference is equal at once, and otherwise fields are compared in number order until the
    /// first difference.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Response other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString's operators compare contents, so two distinct byte strings with the same bytes
      // count as equal here.
      if (MpdId != other.MpdId) return false;
      if (Time != other.Time) return false;
      // object.Equals treats two nulls as equal and a null against an instance as unequal. An
      // empty sub-message therefore differs from an absent one, which matches how the field is
      // written.
      if (!object.Equals(GetAcsTimeResponse, other.GetAcsTimeResponse)) return false;
      if (!object.Equals(GetHasChangesResponse, other.GetHasChangesResponse)) return false;
      if (!object.Equals(GetOperatorSettingsResponse, other.GetOperatorSettingsResponse)) return false;
      if (!object.Equals(GetAllLockIdsResponse, other.GetAllLockIdsResponse)) return false;
      if (!object.Equals(PushLockStatusResponse, other.PushLockStatusResponse)) return false;
      if (!object.Equals(GetLockUpdateInfoResponse, other.GetLockUpdateInfoResponse)) return false;
      if (!object.Equals(PushAuditInfoResponse, other.PushAuditInfoResponse)) return false;
      if (!object.Equals(GetHasSupportForCredentialsResponse, other.GetHasSupportForCredentialsResponse)) return false;
      if (!object.Equals(GetPendingCredentialsResponse, other.GetPendingCredentialsResponse)) return false;
      if (!object.Equals(GetCredentialUserInfoResponse, other.GetCredentialUserInfoResponse)) return false;
      if (!object.Equals(GetCardUpdatesResponse, other.GetCardUpdatesResponse)) return false;
      if (!object.Equals(GetWipedCardResponse, other.GetWipedCardResponse)) return false;
      if (!object.Equals(GetCardUpdatesForPendingCredentialResponse, other.GetCardUpdatesForPendingCredentialResponse)) return false;
      if (!object.Equals(GetUserImageResponse, other.GetUserImageResponse)) return false;
      if (!object.Equals(PushLockFactoryResetResponse, other.PushLockFactoryResetResponse)) return false;
      if (!object.Equals(GetHasSupportForLockFactoryResetResponse, other.GetHasSupportForLockFactoryResetResponse)) return false;
      if (!object.Equals(GetSupportAndClaimsResponse, other.GetSupportAndClaimsResponse)) return false;
      if (!object.Equals(GetAllLiteUsersResponse, other.GetAllLiteUsersResponse)) return false;
      if (!object.Equals(GetMpdUserResponse, other.GetMpdUserResponse)) return false;
      if (!object.Equals(GetMpdUserImageResponse, other.GetMpdUserImageResponse)) return false;
      if (!object.Equals(SaveMpdUserResponse, other.SaveMpdUserResponse)) return false;
      if (!object.Equals(RemoveMpdUserResponse, other.RemoveMpdUserResponse)) return false;
      if (!object.Equals(GetMpdCredentialResponse, other.GetMpdCredentialResponse)) return false;
      if (!object.Equals(SaveMpdCredentialResponse, other.SaveMpdCredentialResponse)) return false;
      if (!object.Equals(RemoveMpdCredentialResponse, other.RemoveMpdCredentialResponse)) return false;
      if (!object.Equals(SaveMpdPrivilegeItemResponse, other.SaveMpdPrivilegeItemResponse)) return false;
      if (!object.Equals(RemoveMpdPrivilegeItemResponse, other.RemoveMpdPrivilegeItemResponse)) return false;
      if (!object.Equals(SaveAssignedAccessProfileItemResponse, other.SaveAssignedAccessProfileItemResponse)) return false;
      if (!object.Equals(RemoveAssignedAccessProfileItemResponse, other.RemoveAssignedAccessProfileItemResponse)) return false;
      if (!object.Equals(GetAllLiteGenericItemsResponse, other.GetAllLiteGenericItemsResponse)) return false;
      if (!object.Equals(RemoteDoorResponse, other.RemoteDoorResponse)) return false;
      if (!object.Equals(GetRemoteDoorCommandStatusResponse, other.GetRemoteDoorCommandStatusResponse)) return false;
      if (!object.Equals(GetDoorStateResponse, other.GetDoorStateResponse)) return false;
      if (!object.Equals(GetDoorIsConnectableResponse, other.GetDoorIsConnectableResponse)) return false;
      if (!object.Equals(GetAllLitePendingControllersResponse, other.GetAllLitePendingControllersResponse)) return false;
      if (!object.Equals(GetAllLiteControllersResponse, other.GetAllLiteControllersResponse)) return false;
      if (!object.Equals(IdentifyControllerResponse, other.IdentifyControllerResponse)) return false;
      if (!object.Equals(AllowControllerRespResponse, other.AllowControllerRespResponse)) return false;
      if (!object.Equals(BindControllerResponse, other.BindControllerResponse)) return false;
      if (!object.Equals(ReassignControllerResponse, other.ReassignControllerResponse)) return false;
      if (!object.Equals(GetControllerAcsAuthInfoResponse, other.GetControllerAcsAuthInfoResponse)) return false;
      if (!object.Equals(GetEventCodesResponse, other.GetEventCodesResponse)) return false;
      if (!object.Equals(SearchAuditsResponse, other.SearchAuditsResponse)) return false;
      if (!object.Equals(DownloadCsvFromSearchResponse, other.DownloadCsvFromSearchResponse)) return false;
      // Unrecognised data also takes part: two messages with identical known fields but different
      // unknown fields are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of each field that is not at its default. With only Time
    /// set to 5, the hash is 1 ^ 5 = 4, since a ulong below 2^32 hashes to its own value. A message
    /// with nothing set hashes to 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // An empty MpdId is skipped, consistent with Equals treating any two empty byte strings as
      // equal.
      if (MpdId.Length != 0) hash ^= MpdId.GetHashCode();
      if (Time != 0UL) hash ^= Time.GetHashCode();
      // The test is on the backing field, and the property is then read only to reach the same
      // object, so an absent sub-message costs no call.
      if (getAcsTimeResponse_ != null) hash ^= GetAcsTimeResponse.GetHashCode();
      if (getHasChangesResponse_ != null) hash ^= GetHasChangesResponse.GetHashCode();
      if (getOperatorSettingsResponse_ != null) hash ^= GetOperatorSettingsResponse.GetHashCode();
      if (getAllLockIdsResponse_ != null) hash ^= GetAllLockIdsResponse.GetHashCode();
      if (pushLockStatusResponse_ != null) hash ^= PushLockStatusResponse.GetHashCode();
      if (getLockUpdateInfoResponse_ != null) hash ^= GetLockUpdateInfoResponse.GetHashCode();
      if (pushAuditInfoResponse_ != null) hash ^= PushAuditInfoResponse.GetHashCode();
      if (getHasSupportForCredentialsResponse_ != null) hash ^= GetHasSupportForCredentialsResponse.GetHashCode();
      if (getPendingCredentialsResponse_ != null) hash ^= GetPendingCredentialsResponse.GetHashCode();
      if (getCredentialUserInfoResponse_ != null) hash ^= GetCredentialUserInfoResponse.GetHashCode();
      if (getCardUpdatesResponse_ != null) hash ^= GetCardUpdatesResponse.GetHashCode();
      if (getWipedCardResponse_ != null) hash ^= GetWipedCardResponse.GetHashCode();
      if (getCardUpdatesForPendingCredentialResponse_ != null) hash ^= GetCardUpdatesForPendingCredentialResponse.GetHashCode();
      if (getUserImageResponse_ != null) hash ^= GetUserImageResponse.GetHashCode();
      if (pushLockFactoryResetResponse_ != null) hash ^= PushLockFactoryResetResponse.GetHashCode();
      if (getHasSupportForLockFactoryResetResponse_ != null) hash ^= GetHasSupportForLockFactoryResetResponse.GetHashCode();
      if (getSupportAndClaimsResponse_ != null) hash ^= GetSupportAndClaimsResponse.GetHashCode();
      if (getAllLiteUsersResponse_ != null) hash ^= GetAllLiteUsersResponse.GetHashCode();
      if (getMpdUserResponse_ != null) hash ^= GetMpdUserResponse.GetHashCode();
      if (getMpdUserImageResponse_ != null) hash ^= GetMpdUserImageResponse.GetHashCode();
      if (saveMpdUserResponse_ != null) hash ^= SaveMpdUserResponse.GetHashCode();
      if (removeMpdUserResponse_ != null) hash ^= RemoveMpdUserResponse.GetHashCode();
      if (getMpdCredentialResponse_ != null) hash ^= GetMpdCredentialResponse.GetHashCode();
      if (saveMpdCredentialResponse_ != null) hash ^= SaveMpdCredentialResponse.GetHashCode();
      if (removeMpdCredentialResponse_ != null) hash ^= RemoveMpdCredentialResponse.GetHashCode();
      if (saveMpdPrivilegeItemResponse_ != null) hash ^= SaveMpdPrivilegeItemResponse.GetHashCode();
      if (removeMpdPrivilegeItemResponse_ != null) hash ^= RemoveMpdPrivilegeItemResponse.GetHashCode();
      if (saveAssignedAccessProfileItemResponse_ != null) hash ^= SaveAssignedAccessProfileItemResponse.GetHashCode();
      if (removeAssignedAccessProfileItemResponse_ != null) hash ^= RemoveAssignedAccessProfileItemResponse.GetHashCode();
      if (getAllLiteGenericItemsResponse_ != null) hash ^= GetAllLiteGenericItemsResponse.GetHashCode();
      if (remoteDoorResponse_ != null) hash ^= RemoteDoorResponse.GetHashCode();
      if (getRemoteDoorCommandStatusResponse_ != null) hash ^= GetRemoteDoorCommandStatusResponse.GetHashCode();
      if (getDoorStateResponse_ != null) hash ^= GetDoorStateResponse.GetHashCode();
      if (getDoorIsConnectableResponse_ != null) hash ^= GetDoorIsConnectableResponse.GetHashCode();
      if (getAllLitePendingControllersResponse_ != null) hash ^= GetAllLitePendingControllersResponse.GetHashCode();
      if (getAllLiteControllersResponse_ != null) hash ^= GetAllLiteControllersResponse.GetHashCode();
      if (identifyControllerResponse_ != null) hash ^= IdentifyControllerResponse.GetHashCode();
      if (allowControllerRespResponse_ != null) hash ^= AllowControllerRespResponse.GetHashCode();
      if (bindControllerResponse_ != null) hash ^= BindControllerResponse.GetHashCode();
      if (reassignControllerResponse_ != null) hash ^= ReassignControllerResponse.GetHashCode();
      if (getControllerAcsAuthInfoResponse_ != null) hash ^= GetControllerAcsAuthInfoResponse.GetHashCode();
      if (getEventCodesResponse_ != null) hash ^= GetEventCodesResponse.GetHashCode();
      if (searchAuditsResponse_ != null) hash ^= SearchAuditsResponse.GetHashCode();
      if (downloadCsvFromSearchResponse_ != null) hash ^= DownloadCsvFromSearchResponse.GetHashCode();
      // Unknown fields are hashed too, because Equals also compares them.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Returns a JSON rendering for logs and debugging, built by JsonFormatter from the descriptor
    /// above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// WriteRawMessage routes through the IBufferMessage interface to InternalWriteTo, so all field
    /// encoding lives in that one method.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes each present field as its pre-encoded tag bytes followed by its value, in ascending
    /// field number order. WriteMessage writes a nested message as a length prefix plus body,
    /// taking the length from that message's CalculateSize.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // An MpdId of 3 bytes produces tag 10, length 3 and then the 3 data bytes: 5 bytes, the same
      // count CalculateSize gives.
      if (MpdId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(MpdId);
      }
      // A Time of 1 is written as the bytes 16, 1. A Time of 0 writes nothing, and a reader then
      // sees the default 0.
      if (Time != 0UL) {
        output.WriteRawTag(16);
        output.WriteUInt64(Time);
      }
      if (getAcsTimeResponse_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(GetAcsTimeResponse);
      }
      if (getHasChangesResponse_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(GetHasChangesResponse);
      }
      if (getOperatorSettingsResponse_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(GetOperatorSettingsResponse);
      }
      if (getAllLockIdsResponse_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(GetAllLockIdsResponse);
      }
      if (pushLockStatusResponse_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(PushLockStatusResponse);
      }
      if (getLockUpdateInfoResponse_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(GetLockUpdateInfoResponse);
      }
      if (pushAuditInfoResponse_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(PushAuditInfoResponse);
      }
      if (getHasSupportForCredentialsResponse_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(GetHasSupportForCredentialsResponse);
      }
      if (getPendingCredentialsResponse_ != null) {
        output.WriteRawTag(90);
        output.WriteMessage(GetPendingCredentialsResponse);
      }
      if (getCredentialUserInfoResponse_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(GetCredentialUserInfoResponse);
      }
      if (getCardUpdatesResponse_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(GetCardUpdatesResponse);
      }
      if (getWipedCardResponse_ != null) {
        output.WriteRawTag(114);
        output.WriteMessage(GetWipedCardResponse);
      }
      if (getCardUpdatesForPendingCredentialResponse_ != null) {
        output.WriteRawTag(122);
        output.WriteMessage(GetCardUpdatesForPendingCredentialResponse);
      }
      if (getUserImageResponse_ != null) {
        // From here on the tags need two varint bytes. The second byte is 1 for fields 16 to 31
        // and 2 for fields 32 to 46.
        output.WriteRawTag(130, 1);
        output.WriteMessage(GetUserImageResponse);
      }
      if (pushLockFactoryResetResponse_ != null) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(PushLockFactoryResetResponse);
      }
      if (getHasSupportForLockFactoryResetResponse_ != null) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(GetHasSupportForLockFactoryResetResponse);
      }
      if (getSupportAndClaimsResponse_ != null) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(GetSupportAndClaimsResponse);
      }
      if (getAllLiteUsersResponse_ != null) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(GetAllLiteUsersResponse);
      }
      if (getMpdUserResponse_ != null) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(GetMpdUserResponse);
      }
      if (getMpdUserImageResponse_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(GetMpdUserImageResponse);
      }
      if (saveMpdUserResponse_ != null) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(SaveMpdUserResponse);
      }
      if (removeMpdUserResponse_ != null) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(RemoveMpdUserResponse);
      }
      if (getMpdCredentialResponse_ != null) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(GetMpdCredentialResponse);
      }
      if (saveMpdCredentialResponse_ != null) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(SaveMpdCredentialResponse);
      }
      if (removeMpdCredentialResponse_ != null) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(RemoveMpdCredentialResponse);
      }
      if (saveMpdPrivilegeItemResponse_ != null) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(SaveMpdPrivilegeItemResponse);
      }
      if (removeMpdPrivilegeItemResponse_ != null) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(RemoveMpdPrivilegeItemResponse);
      }
      if (saveAssignedAccessProfileItemResponse_ != null) {
        output.WriteRawTag(242, 1);
        output.WriteMessage(SaveAssignedAccessProfileItemResponse);
      }
      if (removeAssignedAccessProfileItemResponse_ != null) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(RemoveAssignedAccessProfileItemResponse);
      }
      if (getAllLiteGenericItemsResponse_ != null) {
        // Tag 258 crosses 256, so the second byte becomes 2 and the first wraps back to 130, the
        // same first byte that field 16 uses.
        output.WriteRawTag(130, 2);
        output.WriteMessage(GetAllLiteGenericItemsResponse);
      }
      if (remoteDoorResponse_ != null) {
        output.WriteRawTag(138, 2);
        output.WriteMessage(RemoteDoorResponse);
      }
      if (getRemoteDoorCommandStatusResponse_ != null) {
        output.WriteRawTag(146, 2);
        output.WriteMessage(GetRemoteDoorCommandStatusResponse);
      }
      if (getDoorStateResponse_ != null) {
        output.WriteRawTag(154, 2);
        output.WriteMessage(GetDoorStateResponse);
      }
      if (getDoorIsConnectableResponse_ != null) {
        output.WriteRawTag(162, 2);
        output.WriteMessage(GetDoorIsConnectableResponse);
      }
      if (getAllLitePendingControllersResponse_ != null) {
        output.WriteRawTag(170, 2);
        output.WriteMessage(GetAllLitePendingControllersResponse);
      }
      if (getAllLiteControllersResponse_ != null) {
        output.WriteRawTag(178, 2);
        output.WriteMessage(GetAllLiteControllersResponse);
      }
      if (identifyControllerResponse_ != null) {
        output.WriteRawTag(186, 2);
        output.WriteMessage(IdentifyControllerResponse);
      }
      if (allowControllerRespResponse_ != null) {
        output.WriteRawTag(194, 2);
        output.WriteMessage(AllowControllerRespResponse);
      }
      if (bindControllerResponse_ != null) {
        output.WriteRawTag(202, 2);
        output.WriteMessage(BindControllerResponse);
      }
      if (reassignControllerResponse_ != null) {
        output.WriteRawTag(210, 2);
        output.WriteMessage(ReassignControllerResponse);
      }
      if (getControllerAcsAuthInfoResponse_ != null) {
        output.WriteRawTag(218, 2);
        output.WriteMessage(GetControllerAcsAuthInfoResponse);
      }
      if (getEventCodesResponse_ != null) {
        output.WriteRawTag(226, 2);
        output.WriteMessage(GetEventCodesResponse);
      }
      if (searchAuditsResponse_ != null) {
        output.WriteRawTag(234, 2);
        output.WriteMessage(SearchAuditsResponse);
      }
      if (downloadCsvFromSearchResponse_ != null) {
        output.WriteRawTag(242, 2);
        output.WriteMessage(DownloadCsvFromSearchResponse);
      }
      // Unknown fields are appended after every known field, so a re-serialised message keeps
      // them, but after the known fields in the output.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must return exactly the number of bytes InternalWriteTo writes. When this message is nested
    /// in another, WriteMessage writes this count as the length prefix, so a mismatch would corrupt
    /// that message's bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (MpdId.Length != 0) {
        // One tag byte plus ComputeBytesSize, which covers the length varint and the data. A
        // 3-byte MpdId gives 1+1+3=5.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(MpdId);
      }
      if (Time != 0UL) {
        // One tag byte plus the varint length of the value: 300 needs two varint bytes, so this
        // adds 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Time);
      }
      if (getAcsTimeResponse_ != null) {
        // ComputeMessageSize includes the nested length prefix. A 10-byte body gives 1 (tag) + 1
        // (length) + 10 = 12.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetAcsTimeResponse);
      }
      if (getHasChangesResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetHasChangesResponse);
      }
      if (getOperatorSettingsResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetOperatorSettingsResponse);
      }
      if (getAllLockIdsResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetAllLockIdsResponse);
      }
      if (pushLockStatusResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PushLockStatusResponse);
      }
      if (getLockUpdateInfoResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetLockUpdateInfoResponse);
      }
      if (pushAuditInfoResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(PushAuditInfoResponse);
      }
      if (getHasSupportForCredentialsResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetHasSupportForCredentialsResponse);
      }
      if (getPendingCredentialsResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetPendingCredentialsResponse);
      }
      if (getCredentialUserInfoResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetCredentialUserInfoResponse);
      }
      if (getCardUpdatesResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetCardUpdatesResponse);
      }
      if (getWipedCardResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetWipedCardResponse);
      }
      if (getCardUpdatesForPendingCredentialResponse_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetCardUpdatesForPendingCredentialResponse);
      }
      if (getUserImageResponse_ != null) {
        // The 2 matches the two-byte tags written from field 16 on. An empty sub-message here
        // costs 2+1+0=3 bytes.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetUserImageResponse);
      }
      if (pushLockFactoryResetResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PushLockFactoryResetResponse);
      }
      if (getHasSupportForLockFactoryResetResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetHasSupportForLockFactoryResetResponse);
      }
      if (getSupportAndClaimsResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetSupportAndClaimsResponse);
      }
      if (getAllLiteUsersResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetAllLiteUsersResponse);
      }
      if (getMpdUserResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetMpdUserResponse);
      }
      if (getMpdUserImageResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetMpdUserImageResponse);
      }
      if (saveMpdUserResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SaveMpdUserResponse);
      }
      if (removeMpdUserResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RemoveMpdUserResponse);
      }
      if (getMpdCredentialResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetMpdCredentialResponse);
      }
      if (saveMpdCredentialResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SaveMpdCredentialResponse);
      }
      if (removeMpdCredentialResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RemoveMpdCredentialResponse);
      }
      if (saveMpdPrivilegeItemResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SaveMpdPrivilegeItemResponse);
      }
      if (removeMpdPrivilegeItemResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RemoveMpdPrivilegeItemResponse);
      }
      if (saveAssignedAccessProfileItemResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SaveAssignedAccessProfileItemResponse);
      }
      if (removeAssignedAccessProfileItemResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RemoveAssignedAccessProfileItemResponse);
      }
      if (getAllLiteGenericItemsResponse_ != null) {
        // Still 2 even though the tag value passed 256: any tag below 16384 fits in two varint
        // bytes.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetAllLiteGenericItemsResponse);
      }
      if (remoteDoorResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RemoteDoorResponse);
      }
      if (getRemoteDoorCommandStatusResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetRemoteDoorCommandStatusResponse);
      }
      if (getDoorStateResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetDoorStateResponse);
      }
      if (getDoorIsConnectableResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetDoorIsConnectableResponse);
      }
      if (getAllLitePendingControllersResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetAllLitePendingControllersResponse);
      }
      if (getAllLiteControllersResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetAllLiteControllersResponse);
      }
      if (identifyControllerResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(IdentifyControllerResponse);
      }
      if (allowControllerRespResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(AllowControllerRespResponse);
      }
      if (bindControllerResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(BindControllerResponse);
      }
      if (reassignControllerResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ReassignControllerResponse);
      }
      if (getControllerAcsAuthInfoResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetControllerAcsAuthInfoResponse);
      }
      if (getEventCodesResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetEventCodesResponse);
      }
      if (searchAuditsResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SearchAuditsResponse);
      }
      if (downloadCsvFromSearchResponse_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DownloadCsvFromSearchResponse);
      }
      if (_unknownFields != null) {
        // Adds the encoded size of the preserved unknown fields, which InternalWriteTo writes
        // last.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Folds another Response into this one. A null argument does nothing. Scalars are copied only
    /// when set in the other message, and sub-messages are merged recursively, so a merge can add
    /// or overwrite values but never clear one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Response other) {
      if (other == null) {
        return;
      }
      // An empty MpdId or a zero Time in the other message is treated as unset and leaves this
      // message's value alone, so merging cannot reset a value to its default.
      if (other.MpdId.Length != 0) {
        MpdId = other.MpdId;
      }
      if (other.Time != 0UL) {
        Time = other.Time;
      }
      // An empty instance is created first when this side lacks the field, and the other's content
      // is merged into it. This side never points at the other message's instance, so later edits
      // to one do not show in the other.
      if (other.getAcsTimeResponse_ != null) {
        if (getAcsTimeResponse_ == null) {
          GetAcsTimeResponse = new global::Models.AcsMpd.GetAcsTimeResponse();
        }
        // When both sides already have the field, values already set here that the other's
        // sub-message leaves unset stay as they are.
        GetAcsTimeResponse.MergeFrom(other.GetAcsTimeResponse);
      }
      if (other.getHasChangesResponse_ != null) {
        if (getHasChangesResponse_ == null) {
          GetHasChangesResponse = new global::Models.AcsMpd.GetHasChangesResponse();
        }
        GetHasChangesResponse.MergeFrom(other.GetHasChangesResponse);
      }
      if (other.getOperatorSettingsResponse_ != null) {
        if (getOperatorSettingsResponse_ == null) {
          GetOperatorSettingsResponse = new global::Models.AcsMpd.GetOperatorSettingsResponse();
        }
        GetOperatorSettingsResponse.MergeFrom(other.GetOperatorSettingsResponse);
      }
      if (other.getAllLockIdsResponse_ != null) {
        if (getAllLockIdsResponse_ == null) {
          GetAllLockIdsResponse = new global::Models.AcsMpd.GetAllLockIdsResponse();
        }
        GetAllLockIdsResponse.MergeFrom(other.GetAllLockIdsResponse);
      }
      if (other.pushLockStatusResponse_ != null) {
        if (pushLockStatusResponse_ == null) {
          PushLockStatusResponse = new global::Models.AcsMpd.PushLockStatusResponse();
        }
        PushLockStatusResponse.MergeFrom(other.PushLockStatusResponse);
      }
      if (other.getLockUpdateInfoResponse_ != null) {
        if (getLockUpdateInfoResponse_ == null) {
          GetLockUpdateInfoResponse = new global::Models.AcsMpd.GetLockUpdateInfoResponse();
        }
        GetLockUpdateInfoResponse.MergeFrom(other.GetLockUpdateInfoResponse);
      }
      if (other.pushAuditInfoResponse_ != null) {
        if (pushAuditInfoResponse_ == null) {
          PushAuditInfoResponse = new global::Models.AcsMpd.PushAuditInfoResponse();
        }
        PushAuditInfoResponse.MergeFrom(other.PushAuditInfoResponse);
      }
      if (other.getHasSupportForCredentialsResponse_ != null) {
        if (getHasSupportForCredentialsResponse_ == null) {
          GetHasSupportForCredentialsResponse = new global::Models.AcsMpd.GetHasSupportForCredentialsResponse();
        }
        GetHasSupportForCredentialsResponse.MergeFrom(other.GetHasSupportForCredentialsResponse);
      }
      if (other.getPendingCredentialsResponse_ != null) {
        if (getPendingCredentialsResponse_ == null) {
          GetPendingCredentialsResponse = new global::Models.AcsMpd.GetPendingCredentialsResponse();
        }
        GetPendingCredentialsResponse.MergeFrom(other.GetPendingCredentialsResponse);
      }
      if (other.getCredentialUserInfoResponse_ != null) {
        if (getCredentialUserInfoResponse_ == null) {
          GetCredentialUserInfoResponse = new global::Models.AcsMpd.GetCredentialUserInfoResponse();
        }
        GetCredentialUserInfoResponse.MergeFrom(other.GetCredentialUserInfoResponse);
      }
      if (other.getCardUpdatesResponse_ != null) {
        if (getCardUpdatesResponse_ == null) {
          GetCardUpdatesResponse = new global::Models.AcsMpd.GetCardUpdatesResponse();
        }
        GetCardUpdatesResponse.MergeFrom(other.GetCardUpdatesResponse);
      }
      if (other.getWipedCardResponse_ != null) {
        if (getWipedCardResponse_ == null) {
          GetWipedCardResponse = new global::Models.AcsMpd.GetWipedCardResponse();
        }
        GetWipedCardResponse.MergeFrom(other.GetWipedCardResponse);
      }
      if (other.getCardUpdatesForPendingCredentialResponse_ != null) {
        if (getCardUpdatesForPendingCredentialResponse_ == null) {
          GetCardUpdatesForPendingCredentialResponse = new global::Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse();
        }
        GetCardUpdatesForPendingCredentialResponse.MergeFrom(other.GetCardUpdatesForPendingCredentialResponse);
      }
      if (other.getUserImageResponse_ != null) {
        if (getUserImageResponse_ == null) {
          GetUserImageResponse = new global::Models.AcsMpd.GetUserImageResponse();
        }
        GetUserImageResponse.MergeFrom(other.GetUserImageResponse);
      }
      if (other.pushLockFactoryResetResponse_ != null) {
        if (pushLockFactoryResetResponse_ == null) {
          PushLockFactoryResetResponse = new global::Models.AcsMpd.PushLockFactoryResetResponse();
        }
        PushLockFactoryResetResponse.MergeFrom(other.PushLockFactoryResetResponse);
      }
      if (other.getHasSupportForLockFactoryResetResponse_ != null) {
        if (getHasSupportForLockFactoryResetResponse_ == null) {
          GetHasSupportForLockFactoryResetResponse = new global::Models.AcsMpd.GetHasSupportForLockFactoryResetResponse();
        }
        GetHasSupportForLockFactoryResetResponse.MergeFrom(other.GetHasSupportForLockFactoryResetResponse);
      }
      if (other.getSupportAndClaimsResponse_ != null) {
        if (getSupportAndClaimsResponse_ == null) {
          GetSupportAndClaimsResponse = new global::Models.AcsMpd.GetSupportAndClaimsResponse();
        }
        GetSupportAndClaimsResponse.MergeFrom(other.GetSupportAndClaimsResponse);
      }
      if (other.getAllLiteUsersResponse_ != null) {
        if (getAllLiteUsersResponse_ == null) {
          GetAllLiteUsersResponse = new global::Models.AcsMpd.GetAllLiteUsersResponse();
        }
        GetAllLiteUsersResponse.MergeFrom(other.GetAllLiteUsersResponse);
      }
      if (other.getMpdUserResponse_ != null) {
        if (getMpdUserResponse_ == null) {
          GetMpdUserResponse = new global::Models.AcsMpd.GetMpdUserResponse();
        }
        GetMpdUserResponse.MergeFrom(other.GetMpdUserResponse);
      }
      if (other.getMpdUserImageResponse_ != null) {
        if (getMpdUserImageResponse_ == null) {
          GetMpdUserImageResponse = new global::Models.AcsMpd.GetMpdUserImageResponse();
        }
        GetMpdUserImageResponse.MergeFrom(other.GetMpdUserImageResponse);
      }
      if (other.saveMpdUserResponse_ != null) {
        if (saveMpdUserResponse_ == null) {
          SaveMpdUserResponse = new global::Models.AcsMpd.SaveMpdUserResponse();
        }
        SaveMpdUserResponse.MergeFrom(other.SaveMpdUserResponse);
      }
      if (other.removeMpdUserResponse_ != null) {
        if (removeMpdUserResponse_ == null) {
          RemoveMpdUserResponse = new global::Models.AcsMpd.RemoveMpdUserResponse();
        }
        RemoveMpdUserResponse.MergeFrom(other.RemoveMpdUserResponse);
      }
      if (other.getMpdCredentialResponse_ != null) {
        if (getMpdCredentialResponse_ == null) {
          GetMpdCredentialResponse = new global::Models.AcsMpd.GetMpdCredentialResponse();
        }
        GetMpdCredentialResponse.MergeFrom(other.GetMpdCredentialResponse);
      }
      if (other.saveMpdCredentialResponse_ != null) {
        if (saveMpdCredentialResponse_ == null) {
          SaveMpdCredentialResponse = new global::Models.AcsMpd.SaveMpdCredentialResponse();
        }
        SaveMpdCredentialResponse.MergeFrom(other.SaveMpdCredentialResponse);
      }
      if (other.removeMpdCredentialResponse_ != null) {
        if (removeMpdCredentialResponse_ == null) {
          RemoveMpdCredentialResponse = new global::Models.AcsMpd.RemoveMpdCredentialResponse();
        }
        RemoveMpdCredentialResponse.MergeFrom(other.RemoveMpdCredentialResponse);
      }
      if (other.saveMpdPrivilegeItemResponse_ != null) {
        if (saveMpdPrivilegeItemResponse_ == null) {
          SaveMpdPrivilegeItemResponse = new global::Models.AcsMpd.SaveMpdPrivilegeItemResponse();
        }
        SaveMpdPrivilegeItemResponse.MergeFrom(other.SaveMpdPrivilegeItemResponse);
      }
      if (other.removeMpdPrivilegeItemResponse_ != null) {
        if (removeMpdPrivilegeItemResponse_ == null) {
          RemoveMpdPrivilegeItemResponse = new global::Models.AcsMpd.RemoveMpdPrivilegeItemResponse();
        }
        RemoveMpdPrivilegeItemResponse.MergeFrom(other.RemoveMpdPrivilegeItemResponse);
      }
      if (other.saveAssignedAccessProfileItemResponse_ != null) {
        if (saveAssignedAccessProfileItemResponse_ == null) {
          SaveAssignedAccessProfileItemResponse = new global::Models.AcsMpd.SaveAssignedAccessProfileItemResponse();
        }
        SaveAssignedAccessProfileItemResponse.MergeFrom(other.SaveAssignedAccessProfileItemResponse);
      }
      if (other.removeAssignedAccessProfileItemResponse_ != null) {
        if (removeAssignedAccessProfileItemResponse_ == null) {
          RemoveAssignedAccessProfileItemResponse = new global::Models.AcsMpd.RemoveAssignedAccessProfileItemResponse();
        }
        RemoveAssignedAccessProfileItemResponse.MergeFrom(other.RemoveAssignedAccessProfileItemResponse);
      }
      if (other.getAllLiteGenericItemsResponse_ != null) {
        if (getAllLiteGenericItemsResponse_ == null) {
          GetAllLiteGenericItemsResponse = new global::Models.AcsMpd.GetAllLiteGenericItemsResponse();
        }
        GetAllLiteGenericItemsResponse.MergeFrom(other.GetAllLiteGenericItemsResponse);
      }
      if (other.remoteDoorResponse_ != null) {
        if (remoteDoorResponse_ == null) {
          RemoteDoorResponse = new global::Models.AcsMpd.RemoteDoorResponse();
        }
        RemoteDoorResponse.MergeFrom(other.RemoteDoorResponse);
      }
      if (other.getRemoteDoorCommandStatusResponse_ != null) {
        if (getRemoteDoorCommandStatusResponse_ == null) {
          GetRemoteDoorCommandStatusResponse = new global::Models.AcsMpd.GetRemoteDoorCommandStatusResponse();
        }
        GetRemoteDoorCommandStatusResponse.MergeFrom(other.GetRemoteDoorCommandStatusResponse);
      }
      if (other.getDoorStateResponse_ != null) {
        if (getDoorStateResponse_ == null) {
          GetDoorStateResponse = new global::Models.AcsMpd.GetDoorStateResponse();
        }
        GetDoorStateResponse.MergeFrom(other.GetDoorStateResponse);
      }
      if (other.getDoorIsConnectableResponse_ != null) {
        if (getDoorIsConnectableResponse_ == null) {
          GetDoorIsConnectableResponse = new global::Models.AcsMpd.GetDoorIsConnectableResponse();
        }
        GetDoorIsConnectableResponse.MergeFrom(other.GetDoorIsConnectableResponse);
      }
      if (other.getAllLitePendingControllersResponse_ != null) {
        if (getAllLitePendingControllersResponse_ == null) {
          GetAllLitePendingControllersResponse = new global::Models.AcsMpd.GetAllLitePendingControllersResponse();
        }
        GetAllLitePendingControllersResponse.MergeFrom(other.GetAllLitePendingControllersResponse);
      }
      if (other.getAllLiteControllersResponse_ != null) {
        if (getAllLiteControllersResponse_ == null) {
          GetAllLiteControllersResponse = new global::Models.AcsMpd.GetAllLiteControllersResponse();
        }
        GetAllLiteControllersResponse.MergeFrom(other.GetAllLiteControllersResponse);
      }
      if (other.identifyControllerResponse_ != null) {
        if (identifyControllerResponse_ == null) {
          IdentifyControllerResponse = new global::Models.AcsMpd.IdentifyControllerResponse();
        }
        IdentifyControllerResponse.MergeFrom(other.IdentifyControllerResponse);
      }
      if (other.allowControllerRespResponse_ != null) {
        if (allowControllerRespResponse_ == null) {
          AllowControllerRespResponse = new global::Models.AcsMpd.AllowControllerRespResponse();
        }
        AllowControllerRespResponse.MergeFrom(other.AllowControllerRespResponse);
      }
      if (other.bindControllerResponse_ != null) {
        if (bindControllerResponse_ == null) {
          BindControllerResponse = new global::Models.AcsMpd.BindControllerResponse();
        }
        BindControllerResponse.MergeFrom(other.BindControllerResponse);
      }
      if (other.reassignControllerResponse_ != null) {
        if (reassignControllerResponse_ == null) {
          ReassignControllerResponse = new global::Models.AcsMpd.ReassignControllerResponse();
        }
        ReassignControllerResponse.MergeFrom(other.ReassignControllerResponse);
      }
      if (other.getControllerAcsAuthInfoResponse_ != null) {
        if (getControllerAcsAuthInfoResponse_ == null) {
          GetControllerAcsAuthInfoResponse = new global::Models.AcsMpd.GetControllerAcsAuthInfoResponse();
        }
        GetControllerAcsAuthInfoResponse.MergeFrom(other.GetControllerAcsAuthInfoResponse);
      }
      if (other.getEventCodesResponse_ != null) {
        if (getEventCodesResponse_ == null) {
          GetEventCodesResponse = new global::Models.AcsMpd.GetEventCodesResponse();
        }
        GetEventCodesResponse.MergeFrom(other.GetEventCodesResponse);
      }
      if (other.searchAuditsResponse_ != null) {
        if (searchAuditsResponse_ == null) {
          SearchAuditsResponse = new global::Models.AcsMpd.SearchAuditsResponse();
        }
        SearchAuditsResponse.MergeFrom(other.SearchAuditsResponse);
      }
      if (other.downloadCsvFromSearchResponse_ != null) {
        if (downloadCsvFromSearchResponse_ == null) {
          DownloadCsvFromSearchResponse = new global::Models.AcsMpd.DownloadCsvFromSearchResponse();
        }
        DownloadCsvFromSearchResponse.MergeFrom(other.DownloadCsvFromSearchResponse);
      }
      // UnknownFieldSet.MergeFrom returns the combined set, possibly a newly created one when this
      // side had none, so its result must be assigned back.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// ReadRawMessage calls InternalMergeFrom. Parsing into an existing Response therefore merges:
    /// values already set stay unless the input carries those fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until the input ends and dispatches on the full tag, which encodes both field
    /// number and wire type. Each case either sets a scalar or creates and fills a sub-message, and
    /// everything else is kept as unknown data.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length-limited
      // nested message, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Catches every tag with no case, including a known field number arriving with an
          // unexpected wire type: field 2 sent length-delimited has tag 2*8+2=18, not 16, so it
          // lands here and not in Time.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // A repeated tag 10 simply overwrites, so the last MpdId in the input wins.
          case 10: {
            MpdId = input.ReadBytes();
            break;
          }
          // A repeated tag 16 likewise overwrites, so the last Time in the input wins, and an
          // explicit 0 in the input does reset the value.
          case 16: {
            Time = input.ReadUInt64();
            break;
          }
          // The instance is created only when absent, and ReadMessage then merges the nested bytes
          // into it. If this tag appears twice, both occurrences are combined rather than the
          // second replacing the first.
          case 26: {
            if (getAcsTimeResponse_ == null) {
              GetAcsTimeResponse = new global::Models.AcsMpd.GetAcsTimeResponse();
            }
            input.ReadMessage(GetAcsTimeResponse);
            break;
          }
          case 34: {
            if (getHasChangesResponse_ == null) {
              GetHasChangesResponse = new global::Models.AcsMpd.GetHasChangesResponse();
            }
            input.ReadMessage(GetHasChangesResponse);
            break;
          }
          case 42: {
            if (getOperatorSettingsResponse_ == null) {
              GetOperatorSettingsResponse = new global::Models.AcsMpd.GetOperatorSettingsResponse();
            }
            input.ReadMessage(GetOperatorSettingsResponse);
            break;
          }
          case 50: {
            if (getAllLockIdsResponse_ == null) {
              GetAllLockIdsResponse = new global::Models.AcsMpd.GetAllLockIdsResponse();
            }
            input.ReadMessage(GetAllLockIdsResponse);
            break;
          }
          case 58: {
            if (pushLockStatusResponse_ == null) {
              PushLockStatusResponse = new global::Models.AcsMpd.PushLockStatusResponse();
            }
            input.ReadMessage(PushLockStatusResponse);
            break;
          }
          case 66: {
            if (getLockUpdateInfoResponse_ == null) {
              GetLockUpdateInfoResponse = new global::Models.AcsMpd.GetLockUpdateInfoResponse();
            }
            input.ReadMessage(GetLockUpdateInfoResponse);
            break;
          }
          case 74: {
            if (pushAuditInfoResponse_ == null) {
              PushAuditInfoResponse = new global::Models.AcsMpd.PushAuditInfoResponse();
            }
            input.ReadMessage(PushAuditInfoResponse);
            break;
          }
          case 82: {
            if (getHasSupportForCredentialsResponse_ == null) {
              GetHasSupportForCredentialsResponse = new global::Models.AcsMpd.GetHasSupportForCredentialsResponse();
            }
            input.ReadMessage(GetHasSupportForCredentialsResponse);
            break;
          }
          case 90: {
            if (getPendingCredentialsResponse_ == null) {
              GetPendingCredentialsResponse = new global::Models.AcsMpd.GetPendingCredentialsResponse();
            }
            input.ReadMessage(GetPendingCredentialsResponse);
            break;
          }
          case 98: {
            if (getCredentialUserInfoResponse_ == null) {
              GetCredentialUserInfoResponse = new global::Models.AcsMpd.GetCredentialUserInfoResponse();
            }
            input.ReadMessage(GetCredentialUserInfoResponse);
            break;
          }
          case 106: {
            if (getCardUpdatesResponse_ == null) {
              GetCardUpdatesResponse = new global::Models.AcsMpd.GetCardUpdatesResponse();
            }
            input.ReadMessage(GetCardUpdatesResponse);
            break;
          }
          case 114: {
            if (getWipedCardResponse_ == null) {
              GetWipedCardResponse = new global::Models.AcsMpd.GetWipedCardResponse();
            }
            input.ReadMessage(GetWipedCardResponse);
            break;
          }
          case 122: {
            if (getCardUpdatesForPendingCredentialResponse_ == null) {
              GetCardUpdatesForPendingCredentialResponse = new global::Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse();
            }
            input.ReadMessage(GetCardUpdatesForPendingCredentialResponse);
            break;
          }
          // The two bytes 130, 1 that InternalWriteTo writes for field 16 reach this switch
          // already decoded as the single value 130.
          case 130: {
            if (getUserImageResponse_ == null) {
              GetUserImageResponse = new global::Models.AcsMpd.GetUserImageResponse();
            }
            input.ReadMessage(GetUserImageResponse);
            break;
          }
          case 138: {
            if (pushLockFactoryResetResponse_ == null) {
              PushLockFactoryResetResponse = new global::Models.AcsMpd.PushLockFactoryResetResponse();
            }
            input.ReadMessage(PushLockFactoryResetResponse);
            break;
          }
          case 146: {
            if (getHasSupportForLockFactoryResetResponse_ == null) {
              GetHasSupportForLockFactoryResetResponse = new global::Models.AcsMpd.GetHasSupportForLockFactoryResetResponse();
            }
            input.ReadMessage(GetHasSupportForLockFactoryResetResponse);
            break;
          }
          case 154: {
            if (getSupportAndClaimsResponse_ == null) {
              GetSupportAndClaimsResponse = new global::Models.AcsMpd.GetSupportAndClaimsResponse();
            }
            input.ReadMessage(GetSupportAndClaimsResponse);
            break;
          }
          case 162: {
            if (getAllLiteUsersResponse_ == null) {
              GetAllLiteUsersResponse = new global::Models.AcsMpd.GetAllLiteUsersResponse();
            }
            input.ReadMessage(GetAllLiteUsersResponse);
            break;
          }
          case 170: {
            if (getMpdUserResponse_ == null) {
              GetMpdUserResponse = new global::Models.AcsMpd.GetMpdUserResponse();
            }
            input.ReadMessage(GetMpdUserResponse);
            break;
          }
          case 178: {
            if (getMpdUserImageResponse_ == null) {
              GetMpdUserImageResponse = new global::Models.AcsMpd.GetMpdUserImageResponse();
            }
            input.ReadMessage(GetMpdUserImageResponse);
            break;
          }
          // Field 23, length-delimited: 23*8+2=186.
          case 186: {
            if (saveMpdUserResponse_ == null) {
              SaveMpdUserResponse = new global::Models.AcsMpd.SaveMpdUserResponse();
            }
            input.ReadMessage(SaveMpdUserResponse);
            break;
          }
          case 194: {
            if (removeMpdUserResponse_ == null) {
              RemoveMpdUserResponse = new global::Models.AcsMpd.RemoveMpdUserResponse();
            }
            input.ReadMessage(RemoveMpdUserResponse);
            break;
          }
          case 202: {
            if (getMpdCredentialResponse_ == null) {
              GetMpdCredentialResponse = new global::Models.AcsMpd.GetMpdCredentialResponse();
            }
            input.ReadMessage(GetMpdCredentialResponse);
            break;
          }
          case 210: {
            if (saveMpdCredentialResponse_ == null) {
              SaveMpdCredentialResponse = new global::Models.AcsMpd.SaveMpdCredentialResponse();
            }
            input.ReadMessage(SaveMpdCredentialResponse);
            break;
          }
          case 218: {
            if (removeMpdCredentialResponse_ == null) {
              RemoveMpdCredentialResponse = new global::Models.AcsMpd.RemoveMpdCredentialResponse();
            }
            input.ReadMessage(RemoveMpdCredentialResponse);
            break;
          }
          case 226: {
            if (saveMpdPrivilegeItemResponse_ == null) {
              SaveMpdPrivilegeItemResponse = new global::Models.AcsMpd.SaveMpdPrivilegeItemResponse();
            }
            input.ReadMessage(SaveMpdPrivilegeItemResponse);
            break;
          }
          case 234: {
            if (removeMpdPrivilegeItemResponse_ == null) {
              RemoveMpdPrivilegeItemResponse = new global::Models.AcsMpd.RemoveMpdPrivilegeItemResponse();
            }
            input.ReadMessage(RemoveMpdPrivilegeItemResponse);
            break;
          }
          // Field 30: 30*8+2=242. This is the decoded tag, not the first byte 242 that field 46
          // uses on the wire, so the two never collide.
          case 242: {
            if (saveAssignedAccessProfileItemResponse_ == null) {
              SaveAssignedAccessProfileItemResponse = new global::Models.AcsMpd.SaveAssignedAccessProfileItemResponse();
            }
            input.ReadMessage(SaveAssignedAccessProfileItemResponse);
            break;
          }
          case 250: {
            if (removeAssignedAccessProfileItemResponse_ == null) {
              RemoveAssignedAccessProfileItemResponse = new global::Models.AcsMpd.RemoveAssignedAccessProfileItemResponse();
            }
            input.ReadMessage(RemoveAssignedAccessProfileItemResponse);
            break;
          }
          // Field 32: 258 is the first tag value here above 255, decoded from the bytes 130, 2.
          case 258: {
            if (getAllLiteGenericItemsResponse_ == null) {
              GetAllLiteGenericItemsResponse = new global::Models.AcsMpd.GetAllLiteGenericItemsResponse();
            }
            input.ReadMessage(GetAllLiteGenericItemsResponse);
            break;
          }
          case 266: {
            if (remoteDoorResponse_ == null) {
              RemoteDoorResponse = new global::Models.AcsMpd.RemoteDoorResponse();
            }
            input.ReadMessage(RemoteDoorResponse);
            break;
          }
          case 274: {
            if (getRemoteDoorCommandStatusResponse_ == null) {
              GetRemoteDoorCommandStatusResponse = new global::Models.AcsMpd.GetRemoteDoorCommandStatusResponse();
            }
            input.ReadMessage(GetRemoteDoorCommandStatusResponse);
            break;
          }
          case 282: {
            if (getDoorStateResponse_ == null) {
              GetDoorStateResponse = new global::Models.AcsMpd.GetDoorStateResponse();
            }
            input.ReadMessage(GetDoorStateResponse);
            break;
          }
          case 290: {
            if (getDoorIsConnectableResponse_ == null) {
              GetDoorIsConnectableResponse = new global::Models.AcsMpd.GetDoorIsConnectableResponse();
            }
            input.ReadMessage(GetDoorIsConnectableResponse);
            break;
          }
          // Field 37: 37*8+2=298.
          case 298: {
            if (getAllLitePendingControllersResponse_ == null) {
              GetAllLitePendingControllersResponse = new global::Models.AcsMpd.GetAllLitePendingControllersResponse();
            }
            input.ReadMessage(GetAllLitePendingControllersResponse);
            break;
          }
          case 306: {
            if (getAllLiteControllersResponse_ == null) {
              GetAllLiteControllersResponse = new global::Models.AcsMpd.GetAllLiteControllersResponse();
            }
            input.ReadMessage(GetAllLiteControllersResponse);
            break;
          }
          case 314: {
            if (identifyControllerResponse_ == null) {
              IdentifyControllerResponse = new global::Models.AcsMpd.IdentifyControllerResponse();
            }
            input.ReadMessage(IdentifyControllerResponse);
            break;
          }
          case 322: {
            if (allowControllerRespResponse_ == null) {
              AllowControllerRespResponse = new global::Models.AcsMpd.AllowControllerRespResponse();
            }
            input.ReadMessage(AllowControllerRespResponse);
            break;
          }
          case 330: {
            if (bindControllerResponse_ == null) {
              BindControllerResponse = new global::Models.AcsMpd.BindControllerResponse();
            }
            input.ReadMessage(BindControllerResponse);
            break;
          }
          case 338: {
            if (reassignControllerResponse_ == null) {
              ReassignControllerResponse = new global::Models.AcsMpd.ReassignControllerResponse();
            }
            input.ReadMessage(ReassignControllerResponse);
            break;
          }
          // Field 43: 43*8+2=346.
          case 346: {
            if (getControllerAcsAuthInfoResponse_ == null) {
              GetControllerAcsAuthInfoResponse = new global::Models.AcsMpd.GetControllerAcsAuthInfoResponse();
            }
            input.ReadMessage(GetControllerAcsAuthInfoResponse);
            break;
          }
          case 354: {
            if (getEventCodesResponse_ == null) {
              GetEventCodesResponse = new global::Models.AcsMpd.GetEventCodesResponse();
            }
            input.ReadMessage(GetEventCodesResponse);
            break;
          }
          case 362: {
            if (searchAuditsResponse_ == null) {
              SearchAuditsResponse = new global::Models.AcsMpd.SearchAuditsResponse();
            }
            input.ReadMessage(SearchAuditsResponse);
            break;
          }
          // Field 46, the last known field. Any tag above 370, or any other tag not listed, goes
          // to the default case and is kept in _unknownFields.
          case 370: {
            if (downloadCsvFromSearchResponse_ == null) {
              DownloadCsvFromSearchResponse = new global::Models.AcsMpd.DownloadCsvFromSearchResponse();
            }
            input.ReadMessage(DownloadCsvFromSearchResponse);
            break;
          }
        }
      }
    }
  }

  #endregion

}
