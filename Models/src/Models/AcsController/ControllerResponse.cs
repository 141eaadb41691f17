/*
 * Defines a protobuf message that carries a controller reply: a ulong timestamp plus up to
 * nineteen optional nested reply messages, each in its own field. Callers read and write the
 * fields through properties, and an unset nested field is simply null. For the wire format,
 * CalculateSize and the buffer-based InternalWriteTo walk the fields in the same order and skip
 * default values. InternalMergeFrom reads tags back into the same fields, and tags it does not
 * recognise go into _unknownFields so they survive a round trip. Clone, the copy constructor,
 * Equals and GetHashCode cover all of these fields, the unknown-field set included.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsController {

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed partial class ControllerResponse : pb::IMessage<ControllerResponse>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared, stateless parser whose factory builds a fresh empty instance for each parse, so one
  /// static instance can serve every caller of Parser.
  /// </summary>
  private static readonly pb::MessageParser<ControllerResponse> _parser = new pb::MessageParser<ControllerResponse>(() => new ControllerResponse());
  /// <summary>
  /// Holds fields read from the wire whose tags this class does not handle. It stays null until the
  /// first such tag arrives, and every method that uses it checks for null first or passes it to
  /// UnknownFieldSet helpers.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// Entry point for decoding, for example ControllerResponse.Parser.ParseFrom(bytes). It returns
  /// the shared static parser, so callers never need to build their own.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<ControllerResponse> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 3 picks the fourth message type from the reflection descriptor in
    // AcsControllerReflection, so the order of messages in that descriptor must match this class.
    get { return global::Models.AcsController.AcsControllerReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Explicit IMessage implementation that forwards to the static Descriptor, so reflection
    // through the interface and through the type gives the same descriptor.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ControllerResponse() {
  }

  /// <summary>
  /// Deep-copy constructor, used by Clone. Scalar values are copied, each non-null nested message
  /// is cloned rather than shared, and a null nested message stays null in the copy.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ControllerResponse(ControllerResponse other) : this() {
    // Time is a value type, so a plain assignment gives the copy its own independent value.
    time_ = other.time_;
    // A nested message is cloned only when present. Without the null check, Clone would be called
    // on a missing field and throw, so an absent field has to stay null in the copy.
    acsInfoResponse_ = other.acsInfoResponse_ != null ? other.acsInfoResponse_.Clone() : null;
    doorStateResponse_ = other.doorStateResponse_ != null ? other.doorStateResponse_.Clone() : null;
    firmwareUpgradeResponse_ = other.firmwareUpgradeResponse_ != null ? other.firmwareUpgradeResponse_.Clone() : null;
    pushCredentialInfoResponse_ = other.pushCredentialInfoResponse_ != null ? other.pushCredentialInfoResponse_.Clone() : null;
    pushDoorInfoResponse_ = other.pushDoorInfoResponse_ != null ? other.pushDoorInfoResponse_.Clone() : null;
    getLogFilesResponse_ = other.getLogFilesResponse_ != null ? other.getLogFilesResponse_.Clone() : null;
    configureConnectorsResponse_ = other.configureConnectorsResponse_ != null ? other.configureConnectorsResponse_.Clone() : null;
    pushOfflineLockMessageResponse_ = other.pushOfflineLockMessageResponse_ != null ? other.pushOfflineLockMessageResponse_.Clone() : null;
    cancelOfflineLockMessageResponse_ = other.cancelOfflineLockMessageResponse_ != null ? other.cancelOfflineLockMessageResponse_.Clone() : null;
    bleScanResponse_ = other.bleScanResponse_ != null ? other.bleScanResponse_.Clone() : null;
    presentMobileCredentialResponse_ = other.presentMobileCredentialResponse_ != null ? other.presentMobileCredentialResponse_.Clone() : null;
    resetReaderCommsResponse_ = other.resetReaderCommsResponse_ != null ? other.resetReaderCommsResponse_.Clone() : null;
    bleScanGetListResponse_ = other.bleScanGetListResponse_ != null ? other.bleScanGetListResponse_.Clone() : null;
    avResponse_ = other.avResponse_ != null ? other.avResponse_.Clone() : null;
    getControllerInputsAndOutputsResponse_ = other.getControllerInputsAndOutputsResponse_ != null ? other.getControllerInputsAndOutputsResponse_.Clone() : null;
    configureIOResponse_ = other.configureIOResponse_ != null ? other.configureIOResponse_.Clone() : null;
    setOutputResponse_ = other.setOutputResponse_ != null ? other.setOutputResponse_.Clone() : null;
    restartResponse_ = other.restartResponse_ != null ? other.restartResponse_.Clone() : null;
    // Copies the unknown fields too, so a clone re-serialises to the same bytes as the source,
    // including tags this class did not recognise.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ControllerResponse Clone() {
    // Returns a deep copy via the copy constructor. Changing a nested message on the clone leaves
    // the original untouched.
    return new ControllerResponse(this);
  }

  /// <summary>Field number for the "time" field.</summary>
  public const int TimeFieldNumber = 1;
  /// <summary>
  /// Zero is the default and doubles as "not set". InternalWriteTo and CalculateSize omit the field
  /// when it is 0, and MergeFrom never copies a 0 over an existing value.
  /// </summary>
  private ulong time_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ulong Time {
    get { return time_; }
    set {
      time_ = value;
    }
  }

  /// <summary>Field number for the "acs_info_response" field.</summary>
  public const int AcsInfoResponseFieldNumber = 2;
  /// <summary>
  /// Null means the field is absent on the wire. The serialiser, sizer, hash and merge code all
  /// test this backing field directly rather than the property.
  /// </summary>
  private global::Models.AcsController.AcsInfoResponse acsInfoResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.AcsInfoResponse AcsInfoResponse {
    get { return acsInfoResponse_; }
    set {
      // The setter stores the reference as given, so assigning null removes the field from the
      // encoded output. The same applies to every nested-message property below.
      acsInfoResponse_ = value;
    }
  }

  /// <summary>Field number for the "door_state_response" field.</summary>
  public const int DoorStateResponseFieldNumber = 3;
  private global::Models.AcsController.DoorStateResponse doorStateResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.DoorStateResponse DoorStateResponse {
    get { return doorStateResponse_; }
    set {
      doorStateResponse_ = value;
    }
  }

  /// <summary>Field number for the "firmware_upgrade_response" field.</summary>
  public const int FirmwareUpgradeResponseFieldNumber = 4;
  private global::Models.AcsController.FirmwareUpgradeResponse firmwareUpgradeResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.FirmwareUpgradeResponse FirmwareUpgradeResponse {
    get { return firmwareUpgradeResponse_; }
    set {
      firmwareUpgradeResponse_ = value;
    }
  }

  /// <summary>Field number for the "push_credential_info_response" field.</summary>
  public const int PushCredentialInfoResponseFieldNumber = 5;
  private global::Models.AcsController.PushCredentialInfoResponse pushCredentialInfoResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.PushCredentialInfoResponse PushCredentialInfoResponse {
    get { return pushCredentialInfoResponse_; }
    set {
      pushCredentialInfoResponse_ = value;
    }
  }

  /// <summary>Field number for the "push_door_info_response" field.</summary>
  public const int PushDoorInfoResponseFieldNumber = 6;
  private global::Models.AcsController.PushDoorInfoResponse pushDoorInfoResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.PushDoorInfoResponse PushDoorInfoResponse {
    get { return pushDoorInfoResponse_; }
    set {
      pushDoorInfoResponse_ = value;
    }
  }

  /// <summary>Field number for the "get_log_files_response" field.</summary>
  public const int GetLogFilesResponseFieldNumber = 7;
  private global::Models.AcsController.GetLogFilesResponse getLogFilesResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.GetLogFilesResponse GetLogFilesResponse {
    get { return getLogFilesResponse_; }
    set {
      getLogFilesResponse_ = value;
    }
  }

  /// <summary>Field number for the "configure_connectors_response" field.</summary>
  public const int ConfigureConnectorsResponseFieldNumber = 9;
  /// <summary>
  /// Field numbers jump from 7 to 9 here. A tag for field 8 (for example 66 with wire type 2)
  /// matches no case in InternalMergeFrom and ends up in _unknownFields.
  /// </summary>
  private global::Models.AcsController.ConfigureConnectorsResponse configureConnectorsResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.ConfigureConnectorsResponse ConfigureConnectorsResponse {
    get { return configureConnectorsResponse_; }
    set {
      configureConnectorsResponse_ = value;
    }
  }

  /// <summary>Field number for the "push_offline_lock_message_response" field.</summary>
  public const int PushOfflineLockMessageResponseFieldNumber = 10;
  private global::Models.AcsController.PushOfflineLockMessageResponse pushOfflineLockMessageResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.PushOfflineLockMessageResponse PushOfflineLockMessageResponse {
    get { return pushOfflineLockMessageResponse_; }
    set {
      pushOfflineLockMessageResponse_ = value;
    }
  }

  /// <summary>Field number for the "cancel_offline_lock_message_response" field.</summary>
  public const int CancelOfflineLockMessageResponseFieldNumber = 11;
  private global::Models.AcsController.CancelOfflineLockMessageResponse cancelOfflineLockMessageResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.CancelOfflineLockMessageResponse CancelOfflineLockMessageResponse {
    get { return cancelOfflineLockMessageResponse_; }
    set {
      cancelOfflineLockMessageResponse_ = value;
    }
  }

  /// <summary>Field number for the "ble_scan_response" field.</summary>
  public const int BleScanResponseFieldNumber = 12;
  private global::Models.AcsController.BLE_ScanResponse bleScanResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.BLE_ScanResponse BleScanResponse {
    get { return bleScanResponse_; }
    set {
      bleScanResponse_ = value;
    }
  }

  /// <summary>Field number for the "present_mobile_credential_response" field.</summary>
  public const int PresentMobileCredentialResponseFieldNumber = 13;
  private global::Models.AcsController.PresentMobileCredentialResponse presentMobileCredentialResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.PresentMobileCredentialResponse PresentMobileCredentialResponse {
    get { return presentMobileCredentialResponse_; }
    set {
      presentMobileCredentialResponse_ = value;
    }
  }

  /// <summary>Field number for the "reset_reader_comms_response" field.</summary>
  public const int ResetReaderCommsResponseFieldNumber = 14;
  private global::Models.AcsController.ResetReaderCommsResponse resetReaderCommsResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.ResetReaderCommsResponse ResetReaderCommsResponse {
    get { return resetReaderCommsResponse_; }
    set {
      resetReaderCommsResponse_ = value;
    }
  }

  /// <summary>Field number for the "ble_scan_get_list_response" field.</summary>
  public const int BleScanGetListResponseFieldNumber = 15;
  private global::Models.AcsController.BLE_ScanGetListResponse bleScanGetListResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.BLE_ScanGetListResponse BleScanGetListResponse {
    get { return bleScanGetListResponse_; }
    set {
      bleScanGetListResponse_ = value;
    }
  }

  /// <summary>Field number for the "av_response" field.</summary>
  public const int AvResponseFieldNumber = 16;
  /// <summary>
  /// Field 16 is the first field whose tag needs two bytes: (16 &lt;&lt; 3) | 2 = 130, which as a
  /// varint is 0x82 0x01. That is why its write, size and parse code differ from fields 1 to 15.
  /// </summary>
  private global::Models.AcsController.AvResponse avResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.AvResponse AvResponse {
    get { return avResponse_; }
    set {
      avResponse_ = value;
    }
  }

  /// <summary>Field number for the "get_controller_inputs_and_outputs_response" field.</summary>
  public const int GetControllerInputsAndOutputsResponseFieldNumber = 17;
  private global::Models.AcsController.GetControllerInputsAndOutputsResponse getControllerInputsAndOutputsResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.GetControllerInputsAndOutputsResponse GetControllerInputsAndOutputsResponse {
    get { return getControllerInputsAndOutputsResponse_; }
    set {
      getControllerInputsAndOutputsResponse_ = value;
    }
  }

  /// <summary>Field number for the "configure_io_response" field.</summary>
  public const int ConfigureIOResponseFieldNumber = 18;
  private global::Models.AcsController.ConfigureIOResponse configureIOResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.ConfigureIOResponse ConfigureIOResponse {
    get { return configureIOResponse_; }
    set {
      configureIOResponse_ = value;
    }
  }

  /// <summary>Field number for the "set_output_response" field.</summary>
  public const int SetOutputResponseFieldNumber = 19;
  private global::Models.AcsController.SetOutputResponse setOutputResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.SetOutputResponse SetOutputResponse {
    get { return setOutputResponse_; }
    set {
      setOutputResponse_ = value;
    }
  }

  /// <summary>Field number for the "restart_response" field.</summary>
  public const int RestartResponseFieldNumber = 20;
  private global::Models.AcsController.RestartResponse restartResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Models.AcsController.RestartResponse RestartResponse {
    get { return restartResponse_; }
    set {
      restartResponse_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    // Casts with as, so a non-ControllerResponse argument becomes null and the typed overload
    // returns false.
    return Equals(other as ControllerResponse);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(ControllerResponse other) {
    // A null argument is never equal; this also covers the failed cast from the object overload.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // Same reference short-cuts to true without comparing the fields.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares the scalar timestamp directly. Any difference ends the comparison early.
    if (Time != other.Time) return false;
    // object.Equals returns true when both sides are null, false when only one is null, and
    // otherwise calls the nested message's own Equals. So a field that is absent in one message
    // and present but empty in the other counts as a difference.
    if (!object.Equals(AcsInfoResponse, other.AcsInfoResponse)) return false;
    if (!object.Equals(DoorStateResponse, other.DoorStateResponse)) return false;
    if (!object.Equals(FirmwareUpgradeResponse, other.FirmwareUpgradeResponse)) return false;
    if (!object.Equals(PushCredentialInfoResponse, other.PushCredentialInfoResponse)) return false;
    if (!object.Equals(PushDoorInfoResponse, other.PushDoorInfoResponse)) return false;
    if (!object.Equals(GetLogFilesResponse, other.GetLogFilesResponse)) return false;
    if (!object.Equals(ConfigureConnectorsResponse, other.ConfigureConnectorsResponse)) return false;
    if (!object.Equals(PushOfflineLockMessageResponse, other.PushOfflineLockMessageResponse)) return false;
    if (!object.Equals(CancelOfflineLockMessageResponse, other.CancelOfflineLockMessageResponse)) return false;
    if (!object.Equals(BleScanResponse, other.BleScanResponse)) return false;
    if (!object.Equals(PresentMobileCredentialResponse, other.PresentMobileCredentialResponse)) return false;
    if (!object.Equals(ResetReaderCommsResponse, other.ResetReaderCommsResponse)) return false;
    if (!object.Equals(BleScanGetListResponse, other.BleScanGetListResponse)) return false;
    if (!object.Equals(AvResponse, other.AvResponse)) return false;
    if (!object.Equals(GetControllerInputsAndOutputsResponse, other.GetControllerInputsAndOutputsResponse)) return false;
    if (!object.Equals(ConfigureIOResponse, other.ConfigureIOResponse)) return false;
    if (!object.Equals(SetOutputResponse, other.SetOutputResponse)) return false;
    if (!object.Equals(RestartResponse, other.RestartResponse)) return false;
    // Unknown fields take part in equality, so two messages with the same known fields but
    // different unrecognised wire data are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Starts from 1 and XORs in the hash of each set field, so unset fields leave the result
    // unchanged. For example, a message with only Time set hashes to 1 ^ Time.GetHashCode().
    int hash = 1;
    // Skipped when Time is 0, matching Equals: an unset Time and a 0 Time are the same state.
    if (Time != 0UL) hash ^= Time.GetHashCode();
    // Tests the backing field and then hashes through the property, which returns the same
    // reference. This stays consistent with Equals because both use the nested message's own
    // value-based methods.
    if (acsInfoResponse_ != null) hash ^= AcsInfoResponse.GetHashCode();
    if (doorStateResponse_ != null) hash ^= DoorStateResponse.GetHashCode();
    if (firmwareUpgradeResponse_ != null) hash ^= FirmwareUpgradeResponse.GetHashCode();
    if (pushCredentialInfoResponse_ != null) hash ^= PushCredentialInfoResponse.GetHashCode();
    if (pushDoorInfoResponse_ != null) hash ^= PushDoorInfoResponse.GetHashCode();
    if (getLogFilesResponse_ != null) hash ^= GetLogFilesResponse.GetHashCode();
    if (configureConnectorsResponse_ != null) hash ^= ConfigureConnectorsResponse.GetHashCode();
    if (pushOfflineLockMessageResponse_ != null) hash ^= PushOfflineLockMessageResponse.GetHashCode();
    if (cancelOfflineLockMessageResponse_ != null) hash ^= CancelOfflineLockMessageResponse.GetHashCode();
    if (bleScanResponse_ != null) hash ^= BleScanResponse.GetHashCode();
    if (presentMobileCredentialResponse_ != null) hash ^= PresentMobileCredentialResponse.GetHashCode();
    if (resetReaderCommsResponse_ != null) hash ^= ResetReaderCommsResponse.GetHashCode();
    if (bleScanGetListResponse_ != null) hash ^= BleScanGetListResponse.GetHashCode();
    if (avResponse_ != null) hash ^= AvResponse.GetHashCode();
    if (getControllerInputsAndOutputsResponse_ != null) hash ^= GetControllerInputsAndOutputsResponse.GetHashCode();
    if (configureIOResponse_ != null) hash ^= ConfigureIOResponse.GetHashCode();
    if (setOutputResponse_ != null) hash ^= SetOutputResponse.GetHashCode();
    if (restartResponse_ != null) hash ^= RestartResponse.GetHashCode();
    // Unknown fields are folded in only when some were read, which keeps the hash consistent with
    // the Equals check above.
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    // Gives a JSON-style text form meant for logs and debugging, not for exchange with other
    // systems.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // Public write path that hands this message to the output stream. The stream then calls back
    // into InternalWriteTo through IBufferMessage.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Writes Time only when it is non-zero, so a default message encodes to zero bytes for this
    // field. CalculateSize applies the same test so the two stay in step.
    if (Time != 0UL) {
      // Tag 8 is (field 1 << 3) | wire type 0 (varint), followed by the value as a varint.
      output.WriteRawTag(8);
      output.WriteUInt64(Time);
    }
    if (acsInfoResponse_ != null) {
      // Tag 18 is (field 2 << 3) | wire type 2 (length-delimited). WriteMessage then writes the
      // nested message's length and its bytes.
      output.WriteRawTag(18);
      output.WriteMessage(AcsInfoResponse);
    }
    if (doorStateResponse_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(DoorStateResponse);
    }
    if (firmwareUpgradeResponse_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(FirmwareUpgradeResponse);
    }
    if (pushCredentialInfoResponse_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(PushCredentialInfoResponse);
    }
    if (pushDoorInfoResponse_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(PushDoorInfoResponse);
    }
    if (getLogFilesResponse_ != null) {
      output.WriteRawTag(58);
      output.WriteMessage(GetLogFilesResponse);
    }
    if (configureConnectorsResponse_ != null) {
      // Tag 74 is (9 << 3) | 2, for field number 9; no field 8 is written.
      output.WriteRawTag(74);
      output.WriteMessage(ConfigureConnectorsResponse);
    }
    if (pushOfflineLockMessageResponse_ != null) {
      output.WriteRawTag(82);
      output.WriteMessage(PushOfflineLockMessageResponse);
    }
    if (cancelOfflineLockMessageResponse_ != null) {
      output.WriteRawTag(90);
      output.WriteMessage(CancelOfflineLockMessageResponse);
    }
    if (bleScanResponse_ != null) {
      output.WriteRawTag(98);
      output.WriteMessage(BleScanResponse);
    }
    if (presentMobileCredentialResponse_ != null) {
      output.WriteRawTag(106);
      output.WriteMessage(PresentMobileCredentialResponse);
    }
    if (resetReaderCommsResponse_ != null) {
      output.WriteRawTag(114);
      output.WriteMessage(ResetReaderCommsResponse);
    }
    if (bleScanGetListResponse_ != null) {
      // Tag 122 is (15 << 3) | 2, the largest tag in this message that still fits in one varint
      // byte.
      output.WriteRawTag(122);
      output.WriteMessage(BleScanGetListResponse);
    }
    if (avResponse_ != null) {
      // Two raw bytes make up one varint tag: 130 is 0x82 with the continuation bit set, and 1
      // carries the higher bits, so the decoded value is 2 + 128 = 130 = (16 << 3) | 2.
      output.WriteRawTag(130, 1);
      output.WriteMessage(AvResponse);
    }
    if (getControllerInputsAndOutputsResponse_ != null) {
      output.WriteRawTag(138, 1);
      output.WriteMessage(GetControllerInputsAndOutputsResponse);
    }
    if (configureIOResponse_ != null) {
      output.WriteRawTag(146, 1);
      output.WriteMessage(ConfigureIOResponse);
    }
    if (setOutputResponse_ != null) {
      output.WriteRawTag(154, 1);
      output.WriteMessage(SetOutputResponse);
    }
    if (restartResponse_ != null) {
      // 162, 1 decodes to (20 << 3) | 2 = 162, the tag for field 20. Fields are written in
      // ascending field-number order.
      output.WriteRawTag(162, 1);
      output.WriteMessage(RestartResponse);
    }
    // Unknown fields are written last, after all known fields, so unrecognised data read earlier
    // is passed on unchanged.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    // Must mirror InternalWriteTo byte for byte. The stream uses this total for length prefixes,
    // so a field counted here but not written, or the reverse, corrupts the framing.
    int size = 0;
    if (Time != 0UL) {
      // One byte for tag 8 plus the varint length of Time. For example, Time = 300 takes 2 varint
      // bytes, so this adds 3.
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Time);
    }
    if (acsInfoResponse_ != null) {
      // One byte of tag, and ComputeMessageSize counts the nested message's length prefix plus its
      // body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(AcsInfoResponse);
    }
    if (doorStateResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DoorStateResponse);
    }
    if (firmwareUpgradeResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FirmwareUpgradeResponse);
    }
    if (pushCredentialInfoResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PushCredentialInfoResponse);
    }
    if (pushDoorInfoResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PushDoorInfoResponse);
    }
    if (getLogFilesResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetLogFilesResponse);
    }
    if (configureConnectorsResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ConfigureConnectorsResponse);
    }
    if (pushOfflineLockMessageResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PushOfflineLockMessageResponse);
    }
    if (cancelOfflineLockMessageResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CancelOfflineLockMessageResponse);
    }
    if (bleScanResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BleScanResponse);
    }
    if (presentMobileCredentialResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PresentMobileCredentialResponse);
    }
    if (resetReaderCommsResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ResetReaderCommsResponse);
    }
    if (bleScanGetListResponse_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BleScanGetListResponse);
    }
    if (avResponse_ != null) {
      // Fields 16 to 20 use two-byte tags (see the 130, 1 written for AvResponse), so two bytes
      // are added here instead of one.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(AvResponse);
    }
    if (getControllerInputsAndOutputsResponse_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetControllerInputsAndOutputsResponse);
    }
    if (configureIOResponse_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ConfigureIOResponse);
    }
    if (setOutputResponse_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SetOutputResponse);
    }
    if (restartResponse_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(RestartResponse);
    }
    if (_unknownFields != null) {
      // Counts the unknown fields exactly as they will be re-emitted at the end of
      // InternalWriteTo.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(ControllerResponse other) {
    // Merging from null does nothing, so a caller can pass an absent message without checking
    // first.
    if (other == null) {
      return;
    }
    // Only a non-zero Time overwrites this one. A merge can therefore never reset Time to 0;
    // assign the property directly to do that.
    if (other.Time != 0UL) {
      Time = other.Time;
    }
    // Nested messages are merged recursively rather than replaced, so fields already set on this
    // side survive unless the other side sets them too.
    if (other.acsInfoResponse_ != null) {
      // Creates an empty target first so the recursive MergeFrom below always has an instance.
      // Without it, the merge would dereference null whenever this side lacks the field.
      if (acsInfoResponse_ == null) {
        AcsInfoResponse = new global::Models.AcsController.AcsInfoResponse();
      }
      // Goes through the property getters, which return the same references as the backing fields
      // checked just above.
      AcsInfoResponse.MergeFrom(other.AcsInfoResponse);
    }
    if (other.doorStateResponse_ != null) {
      if (doorStateResponse_ == null) {
        DoorStateResponse = new global::Models.AcsController.DoorStateResponse();
      }
      DoorStateResponse.MergeFrom(other.DoorStateResponse);
    }
    if (other.firmwareUpgradeResponse_ != null) {
      if (firmwareUpgradeResponse_ == null) {
        FirmwareUpgradeResponse = new global::Models.AcsController.FirmwareUpgradeResponse();
      }
      FirmwareUpgradeResponse.MergeFrom(other.FirmwareUpgradeResponse);
    }
    if (other.pushCredentialInfoResponse_ != null) {
      if (pushCredentialInfoResponse_ == null) {
        PushCredentialInfoResponse = new global::Models.AcsController.PushCredentialInfoResponse();
      }
      PushCredentialInfoResponse.MergeFrom(other.PushCredentialInfoResponse);
    }
    if (other.pushDoorInfoResponse_ != null) {
      if (pushDoorInfoResponse_ == null) {
        PushDoorInfoResponse = new global::Models.AcsController.PushDoorInfoResponse();
      }
      PushDoorInfoResponse.MergeFrom(other.PushDoorInfoResponse);
    }
    if (other.getLogFilesResponse_ != null) {
      if (getLogFilesResponse_ == null) {
        GetLogFilesResponse = new global::Models.AcsController.GetLogFilesResponse();
      }
      GetLogFilesResponse.MergeFrom(other.GetLogFilesResponse);
    }
    if (other.configureConnectorsResponse_ != null) {
      if (configureConnectorsResponse_ == null) {
        ConfigureConnectorsResponse = new global::Models.AcsController.ConfigureConnectorsResponse();
      }
      ConfigureConnectorsResponse.MergeFrom(other.ConfigureConnectorsResponse);
    }
    if (other.pushOfflineLockMessageResponse_ != null) {
      if (pushOfflineLockMessageResponse_ == null) {
        PushOfflineLockMessageResponse = new global::Models.AcsController.PushOfflineLockMessageResponse();
      }
      PushOfflineLockMessageResponse.MergeFrom(other.PushOfflineLockMessageResponse);
    }
    if (other.cancelOfflineLockMessageResponse_ != null) {
      if (cancelOfflineLockMessageResponse_ == null) {
        CancelOfflineLockMessageResponse = new global::Models.AcsController.CancelOfflineLockMessageResponse();
      }
      CancelOfflineLockMessageResponse.MergeFrom(other.CancelOfflineLockMessageResponse);
    }
    if (other.bleScanResponse_ != null) {
      if (bleScanResponse_ == null) {
        BleScanResponse = new global::Models.AcsController.BLE_ScanResponse();
      }
      BleScanResponse.MergeFrom(other.BleScanResponse);
    }
    if (other.presentMobileCredentialResponse_ != null) {
      if (presentMobileCredentialResponse_ == null) {
        PresentMobileCredentialResponse = new global::Models.AcsController.PresentMobileCredentialResponse();
      }
      PresentMobileCredentialResponse.MergeFrom(other.PresentMobileCredentialResponse);
    }
    if (other.resetReaderCommsResponse_ != null) {
      if (resetReaderCommsResponse_ == null) {
        ResetReaderCommsResponse = new global::Models.AcsController.ResetReaderCommsResponse();
      }
      ResetReaderCommsResponse.MergeFrom(other.ResetReaderCommsResponse);
    }
    if (other.bleScanGetListResponse_ != null) {
      if (bleScanGetListResponse_ == null) {
        BleScanGetListResponse = new global::Models.AcsController.BLE_ScanGetListResponse();
      }
      BleScanGetListResponse.MergeFrom(other.BleScanGetListResponse);
    }
    if (other.avResponse_ != null) {
      if (avResponse_ == null) {
        AvResponse = new global::Models.AcsController.AvResponse();
      }
      AvResponse.MergeFrom(other.AvResponse);
    }
    if (other.getControllerInputsAndOutputsResponse_ != null) {
      if (getControllerInputsAndOutputsResponse_ == null) {
        GetControllerInputsAndOutputsResponse = new global::Models.AcsController.GetControllerInputsAndOutputsResponse();
      }
      GetControllerInputsAndOutputsResponse.MergeFrom(other.GetControllerInputsAndOutputsResponse);
    }
    if (other.configureIOResponse_ != null) {
      if (configureIOResponse_ == null) {
        ConfigureIOResponse = new global::Models.AcsController.ConfigureIOResponse();
      }
      ConfigureIOResponse.MergeFrom(other.ConfigureIOResponse);
    }
    if (other.setOutputResponse_ != null) {
      if (setOutputResponse_ == null) {
        SetOutputResponse = new global::Models.AcsController.SetOutputResponse();
      }
      SetOutputResponse.MergeFrom(other.SetOutputResponse);
    }
    if (other.restartResponse_ != null) {
      if (restartResponse_ == null) {
        RestartResponse = new global::Models.AcsController.RestartResponse();
      }
      RestartResponse.MergeFrom(other.RestartResponse);
    }
    // Combines both unknown-field sets. The helper is given the current field, which may be null,
    // and its result is stored back.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Public parse path that passes this instance to the input stream, which then calls
    // InternalMergeFrom. Parsing into an existing instance merges rather than clears.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    // Holds the full decoded tag (field number << 3 | wire type), so each case below matches both
    // the field and its expected wire type.
    uint tag;
    // ReadTag returns 0 once the input or the current length-limited section is used up, which
    // ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Any tag with no case, including a known field number sent with a different wire type,
          // is kept in _unknownFields so it is written back out later.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Tag 8 is field 1 as a varint. A repeated occurrence simply overwrites Time, so the last
        // value read wins.
        case 8: {
          Time = input.ReadUInt64();
          break;
        }
        case 18: {
          // Creates the nested message only if it is missing. If the same tag appears twice, the
          // second payload is merged into the first instance instead of replacing it.
          if (acsInfoResponse_ == null) {
            AcsInfoResponse = new global::Models.AcsController.AcsInfoResponse();
          }
          // ReadMessage reads the length prefix and parses exactly that many bytes into the nested
          // instance, then returns to this loop.
          input.ReadMessage(AcsInfoResponse);
          break;
        }
        case 26: {
          if (doorStateResponse_ == null) {
            DoorStateResponse = new global::Models.AcsController.DoorStateResponse();
          }
          input.ReadMessage(DoorStateResponse);
          break;
        }
        case 34: {
          if (firmwareUpgradeResponse_ == null) {
            FirmwareUpgradeResponse = new global::Models.AcsController.FirmwareUpgradeResponse();
          }
          input.ReadMessage(FirmwareUpgradeResponse);
          break;
        }
        case 42: {
          if (pushCredentialInfoResponse_ == null) {
            PushCredentialInfoResponse = new global::Models.AcsController.PushCredentialInfoResponse();
          }
          input.ReadMessage(PushCredentialInfoResponse);
          break;
        }
        case 50: {
          if (pushDoorInfoResponse_ == null) {
            PushDoorInfoResponse = new global::Models.AcsController.PushDoorInfoResponse();
          }
          input.ReadMessage(PushDoorInfoResponse);
          break;
        }
        case 58: {
          if (getLogFilesResponse_ == null) {
            GetLogFilesResponse = new global::Models.AcsController.GetLogFilesResponse();
          }
          input.ReadMessage(GetLogFilesResponse);
          break;
        }
        // Tag 74 is field 9. Tags 66 to 73, which would cover field 8, have no case and fall to
        // default.
        case 74: {
          if (configureConnectorsResponse_ == null) {
            ConfigureConnectorsResponse = new global::Models.AcsController.ConfigureConnectorsResponse();
          }
          input.ReadMessage(ConfigureConnectorsResponse);
          break;
        }
        case 82: {
          if (pushOfflineLockMessageResponse_ == null) {
            PushOfflineLockMessageResponse = new global::Models.AcsController.PushOfflineLockMessageResponse();
          }
          input.ReadMessage(PushOfflineLockMessageResponse);
          break;
        }
        case 90: {
          if (cancelOfflineLockMessageResponse_ == null) {
            CancelOfflineLockMessageResponse = new global::Models.AcsController.CancelOfflineLockMessageResponse();
          }
          input.ReadMessage(CancelOfflineLockMessageResponse);
          break;
        }
        case 98: {
          if (bleScanResponse_ == null) {
            BleScanResponse = new global::Models.AcsController.BLE_ScanResponse();
          }
          input.ReadMessage(BleScanResponse);
          break;
        }
        case 106: {
          if (presentMobileCredentialResponse_ == null) {
            PresentMobileCredentialResponse = new global::Models.AcsController.PresentMobileCredentialResponse();
          }
          input.ReadMessage(PresentMobileCredentialResponse);
          break;
        }
        case 114: {
          if (resetReaderCommsResponse_ == null) {
            ResetReaderCommsResponse = new global::Models.AcsController.ResetReaderCommsResponse();
          }
          input.ReadMessage(ResetReaderCommsResponse);
          break;
        }
        case 122: {
          if (bleScanGetListResponse_ == null) {
            BleScanGetListResponse = new global::Models.AcsController.BLE_ScanGetListResponse();
          }
          input.ReadMessage(BleScanGetListResponse);
          break;
        }
        // ReadTag has already decoded the two-byte varint 130, 1 into the single value 130, so the
        // case uses that value rather than the raw bytes.
        case 130: {
          if (avResponse_ == null) {
            AvResponse = new global::Models.AcsController.AvResponse();
          }
          input.ReadMessage(AvResponse);
          break;
        }
        case 138: {
          if (getControllerInputsAndOutputsResponse_ == null) {
            GetControllerInputsAndOutputsResponse = new global::Models.AcsController.GetControllerInputsAndOutputsResponse();
          }
          input.ReadMessage(GetControllerInputsAndOutputsResponse);
          break;
        }
        case 146: {
          if (configureIOResponse_ == null) {
            ConfigureIOResponse = new global::Models.AcsController.ConfigureIOResponse();
          }
          input.ReadMessage(ConfigureIOResponse);
          break;
        }
        case 154: {
          if (setOutputResponse_ == null) {
            SetOutputResponse = new global::Models.AcsController.SetOutputResponse();
          }
          input.ReadMessage(SetOutputResponse);
          break;
        }
        // Tag 162 is field 20, the highest field handled. Any higher field number reaches the
        // default branch and is kept as unknown data.
        case 162: {
          if (restartResponse_ == null) {
            RestartResponse = new global::Models.AcsController.RestartResponse();
          }
          input.ReadMessage(RestartResponse);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
