/*
 * Pairs a GetControllerAcsAuthInfoCommand with a ControllerAcsAuthInfo as two nested Protocol
 * Buffers messages, with binary encoding, decoding, deep cloning, recursive merging and value
 * equality. Unlike scalar fields, presence here is tracked by null: either sub-message may be
 * null, meaning absent, while a non-null but empty sub-message is still written. Writing nests
 * each present sub-message as a length-delimited field. Reading creates a sub-message on the first
 * sight of its tag and merges any later occurrences into that same instance. Unrecognised tags are
 * kept in _unknownFields and re-emitted after the known fields.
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
  public sealed partial class GetControllerAcsAuthInfoResponse : pb::IMessage<GetControllerAcsAuthInfoResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory builds a new response for each parse.
    /// </summary>
    private static readonly pb::MessageParser<GetControllerAcsAuthInfoResponse> _parser = new pb::MessageParser<GetControllerAcsAuthInfoResponse>(() => new GetControllerAcsAuthInfoResponse());
    /// <summary>
    /// Stores data under unrecognised tags. It is null until some arrive.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<GetControllerAcsAuthInfoResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Descriptor at position 107 of the message list in AcsMpdReflection.Descriptor.
      get { return global::Models.AcsMpd.AcsMpdReflection.Descriptor.MessageTypes[107]; }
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
    public GetControllerAcsAuthInfoResponse() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public GetControllerAcsAuthInfoResponse(GetControllerAcsAuthInfoResponse other) : this() {
      // Sub-messages are cloned rather than shared, so changing the copy's Command or
      // ControllerAcsAuthInfo leaves the original untouched. Null stays null.
      command_ = other.command_ != null ? other.command_.Clone() : null;
      controllerAcsAuthInfo_ = other.controllerAcsAuthInfo_ != null ? other.controllerAcsAuthInfo_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public GetControllerAcsAuthInfoResponse Clone() {
      return new GetControllerAcsAuthInfoResponse(this);
    }

    /// <summary>Field number for the "Command" field.</summary>
    public const int CommandFieldNumber = 1;
    /// <summary>
    /// Null means the field is absent. No default instance is created until merging or parsing
    /// needs one.
    /// </summary>
    private global::Models.AcsMpd.GetControllerAcsAuthInfoCommand command_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Models.AcsMpd.GetControllerAcsAuthInfoCommand Command {
      get { return command_; }
      set {
        // There is no null check, so assigning null clears the field. An assigned instance is held
        // by reference, so later changes to it show through this message.
        command_ = value;
      }
    }

    /// <summary>Field number for the "ControllerAcsAuthInfo" field.</summary>
    public const int ControllerAcsAuthInfoFieldNumber = 2;
    private global::Models.AcsMpd.ControllerAcsAuthInfo controllerAcsAuthInfo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Models.AcsMpd.ControllerAcsAuthInfo ControllerAcsAuthInfo {
      get { return controllerAcsAuthInfo_; }
      set {
        // Same as Command: null clears the field, and the instance is shared with the caller, not
        // copied.
        controllerAcsAuthInfo_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetControllerAcsAuthInfoResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(GetControllerAcsAuthInfoResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals returns true when both sides are null, false when only one is, and otherwise
      // calls the sub-message's Equals.
      if (!object.Equals(Command, other.Command)) return false;
      if (!object.Equals(ControllerAcsAuthInfo, other.ControllerAcsAuthInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Checks the backing field. An absent sub-message adds nothing, so a response with neither
      // set and no unknown fields hashes to 1.
      if (command_ != null) hash ^= Command.GetHashCode();
      if (controllerAcsAuthInfo_ != null) hash ^= ControllerAcsAuthInfo.GetHashCode();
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
      if (command_ != null) {
        // Tag 10 is field 1 with wire type 2. WriteMessage writes the sub-message's size and then
        // its bytes, so even an empty Command costs two bytes.
        output.WriteRawTag(10);
        output.WriteMessage(Command);
      }
      if (controllerAcsAuthInfo_ != null) {
        // Tag 18 is field 2, also length-delimited.
        output.WriteRawTag(18);
        output.WriteMessage(ControllerAcsAuthInfo);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (command_ != null) {
        // One tag byte plus the nested message's size including its length prefix.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Command);
      }
      if (controllerAcsAuthInfo_ != null) {
        // For example, an auth info with a 16-byte nonce and a 16-byte signature is 18 + 18 = 36
        // bytes inside. It therefore adds 1 + 1 + 36 = 38 here.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ControllerAcsAuthInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(GetControllerAcsAuthInfoResponse other) {
      if (other == null) {
        return;
      }
      // Merges recursively rather than replacing: fields set in other.Command overwrite ours and
      // the rest are kept. An absent Command in other changes nothing.
      if (other.command_ != null) {
        if (command_ == null) {
          // Creates an empty instance first, so there is something to merge into.
          Command = new global::Models.AcsMpd.GetControllerAcsAuthInfoCommand();
        }
        Command.MergeFrom(other.Command);
      }
      if (other.controllerAcsAuthInfo_ != null) {
        if (controllerAcsAuthInfo_ == null) {
          ControllerAcsAuthInfo = new global::Models.AcsMpd.ControllerAcsAuthInfo();
        }
        ControllerAcsAuthInfo.MergeFrom(other.ControllerAcsAuthInfo);
      }
      // Combines both unknown-field sets, leaving null only when both are null.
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
      // The loop ends when ReadTag returns 0, at the end of the input or of the enclosing length
      // limit.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // The first occurrence creates the instance. A repeated tag 10 merges into the
            // existing one instead of replacing it, as the encoding requires for embedded
            // messages.
            if (command_ == null) {
              Command = new global::Models.AcsMpd.GetControllerAcsAuthInfoCommand();
            }
            input.ReadMessage(Command);
            break;
          }
          case 18: {
            if (controllerAcsAuthInfo_ == null) {
              // Same create-then-merge rule for a repeated tag 18.
              ControllerAcsAuthInfo = new global::Models.AcsMpd.ControllerAcsAuthInfo();
            }
            input.ReadMessage(ControllerAcsAuthInfo);
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
