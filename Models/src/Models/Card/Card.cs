/*
 * Holds a card as four optional sub-messages, User, Privileges, Audits and CryptoId, and converts
 * it to and from the protobuf wire format. Each sub-message is null until it is set, merged or
 * read, and WriteTo and CalculateSize skip null ones, so an unset part takes no bytes. Parsing
 * goes through the shared Parser or MergeFrom(CodedInputStream), which passes control to
 * InternalMergeFrom. Fields it does not recognise are kept in _unknownFields and written back
 * after the known fields, so unfamiliar data survives a read and write round trip. MergeFrom fills
 * this card's own sub-message instances and never stores those of the other card.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.Card {

  #region Messages
  /// <summary>
  /// Структура, содержащая общие данные карты
  /// </summary>
  public sealed class Card : pb::IMessage<Card>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser instance is shared by every caller; its factory makes an empty Card, which
    /// parsing then fills.
    /// </summary>
    private static readonly pb::MessageParser<Card> _parser = new pb::MessageParser<Card>(() => new Card());
    /// <summary>
    /// Holds fields read from the wire whose tags match no case in InternalMergeFrom; it stays null
    /// until the first such field is read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Card> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 selects Card from the message types listed by CardReflection's file descriptor.
      get { return global::Models.Card.CardReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Card() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Card(Card other) : this() {
      // Each present sub-message is copied through its own Clone, and a null field stays null in
      // the copy.
      user_ = other.user_ != null ? other.user_.Clone() : null;
      privileges_ = other.privileges_ != null ? other.privileges_.Clone() : null;
      audits_ = other.audits_ != null ? other.audits_.Clone() : null;
      cryptoId_ = other.cryptoId_ != null ? other.cryptoId_.Clone() : null;
      // Unknown fields are copied too, so the copy serialises to the same bytes as the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Card Clone() {
      return new Card(this);
    }

    /// <summary>Field number for the "user" field.</summary>
    public const int UserFieldNumber = 1;
    private global::Models.Card.User user_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.Card.User User {
      get { return user_; }
      set {
        user_ = value;
      }
    }

    /// <summary>Field number for the "privileges" field.</summary>
    public const int PrivilegesFieldNumber = 2;
    private global::Models.Card.Privileges privileges_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.Card.Privileges Privileges {
      get { return privileges_; }
      set {
        privileges_ = value;
      }
    }

    /// <summary>Field number for the "audits" field.</summary>
    public const int AuditsFieldNumber = 3;
    private global::Models.Card.Audits audits_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.Card.Audits Audits {
      get { return audits_; }
      set {
        audits_ = value;
      }
    }

    /// <summary>Field number for the "cryptoId" field.</summary>
    public const int CryptoIdFieldNumber = 4;
    private global::Models.Card.CryptoId cryptoId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Models.Card.CryptoId CryptoId {
      get { return cryptoId_; }
      set {
        cryptoId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // An argument that is not a Card becomes null through the as cast, and Equals(Card) returns
      // false for null.
      return Equals(other as Card);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Card other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two nulls as equal, but a null sub-message never equals a set one,
      // even a set one with no fields.
      if (!object.Equals(User, other.User)) return false;
      if (!object.Equals(Privileges, other.Privileges)) return false;
      if (!object.Equals(Audits, other.Audits)) return false;
      if (!object.Equals(CryptoId, other.CryptoId)) return false;
      // Unknown fields take part in equality, so two cards with the same known fields but
      // different unrecognised data compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each set sub-message; null fields leave the value
      // unchanged.
      int hash = 1;
      if (user_ != null) hash ^= User.GetHashCode();
      if (privileges_ != null) hash ^= Privileges.GetHashCode();
      if (audits_ != null) hash ^= Audits.GetHashCode();
      if (cryptoId_ != null) hash ^= CryptoId.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below, which does the actual writing.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (user_ != null) {
        // A tag is (field number << 3) | wire type, so 10 is field 1 with wire type 2,
        // length-delimited: (1 << 3) | 2 = 10. Tags 18, 26 and 34 below are fields 2, 3 and 4.
        // WriteMessage writes the length first and then the sub-message bytes.
        output.WriteRawTag(10);
        output.WriteMessage(User);
      }
      if (privileges_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Privileges);
      }
      if (audits_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Audits);
      }
      if (cryptoId_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(CryptoId);
      }
      // Unknown fields go after all known fields, in the order they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (user_ != null) {
        // Each tag fits in one byte because field numbers 1 to 15 give tags below 128.
        // ComputeMessageSize adds the length prefix to the sub-message size, so a 20-byte User
        // costs 1 + 1 + 20 = 22 bytes.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(User);
      }
      if (privileges_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Privileges);
      }
      if (audits_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Audits);
      }
      if (cryptoId_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(CryptoId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Card other) {
      // A null source leaves this card unchanged.
      if (other == null) {
        return;
      }
      if (other.user_ != null) {
        // An empty User is created first and other's User is merged into it, so this card never
        // holds a reference to other's instance. The outcome for each inner field follows
        // User.MergeFrom.
        if (user_ == null) {
          User = new global::Models.Card.User();
        }
        User.MergeFrom(other.User);
      }
      if (other.privileges_ != null) {
        if (privileges_ == null) {
          Privileges = new global::Models.Card.Privileges();
        }
        Privileges.MergeFrom(other.Privileges);
      }
      if (other.audits_ != null) {
        if (audits_ == null) {
          Audits = new global::Models.Card.Audits();
        }
        Audits.MergeFrom(other.Audits);
      }
      if (other.cryptoId_ != null) {
        if (cryptoId_ == null) {
          CryptoId = new global::Models.Card.CryptoId();
        }
        CryptoId.MergeFrom(other.CryptoId);
      }
      // Unknown fields from both cards are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage reads the input through InternalMergeFrom below.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of this message's data, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag without a case goes here, including a known field number sent with an
            // unexpected wire type; for example, tag 8 (field 1 as a varint) does not match case
            // 10.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If field 1 appears more than once, later data merges into the existing User instead
            // of replacing it.
            if (user_ == null) {
              User = new global::Models.Card.User();
            }
            input.ReadMessage(User);
            break;
          }
          case 18: {
            if (privileges_ == null) {
              Privileges = new global::Models.Card.Privileges();
            }
            input.ReadMessage(Privileges);
            break;
          }
          case 26: {
            if (audits_ == null) {
              Audits = new global::Models.Card.Audits();
            }
            input.ReadMessage(Audits);
            break;
          }
          case 34: {
            if (cryptoId_ == null) {
              CryptoId = new global::Models.Card.CryptoId();
            }
            input.ReadMessage(CryptoId);
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
