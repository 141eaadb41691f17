/*
 * Holds twenty-four independent boolean flags and converts them to and from the protocol buffer
 * binary format through the Google.Protobuf runtime. Each flag is a private field behind a
 * property with a fixed field number from 1 to 24. Reading goes from MergeFrom(CodedInputStream)
 * into InternalMergeFrom. Writing goes from WriteTo into InternalWriteTo, and CalculateSize gives
 * the byte count in advance, so these three paths must agree on every tag. A flag left false is
 * never written and reads back as false when absent, so an all-false instance encodes to zero
 * bytes. Tags with no matching case are kept in _unknownFields and written back after the known
 * flags, and equality, hashing, cloning and merging cover both the flags and those kept tags.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.Shared {

#region Messages
/// <summary>
/// Sealed message type. Implementing IBufferMessage lets the runtime call the span-based
/// InternalWriteTo and InternalMergeFrom below instead of the stream-based methods, and those two
/// methods carry the actual encoding and decoding logic.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public sealed class ValidAccessMask : pb::IMessage<ValidAccessMask>
    , pb::IBufferMessage
{
    /// <summary>
    /// One parser is shared across all callers. Its factory gives the parser a new empty instance
    /// to fill, so parsing through it always produces a fresh object and never changes an existing
    /// one.
    /// </summary>
    private static readonly pb::MessageParser<ValidAccessMask> _parser = new pb::MessageParser<ValidAccessMask>(() => new ValidAccessMask());
    /// <summary>
    /// Stays null until a tag with no matching case is read or merged in. Writing, sizing and
    /// hashing each check it for null first. Equals compares it through the static object.Equals,
    /// so two nulls count as equal.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Entry point for decoding bytes into a new instance; see the factory given to _parser.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ValidAccessMask> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is looked up by position, as the third entry (index 2) in the
      // AuditEventReflection file descriptor's message list. This index must match that
      // declaration order, or reflection would describe a different message.
      get { return global::Models.Shared.AuditEventReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Returns the same static descriptor, so code that only holds an IMessage reference sees the
      // same metadata as code using the concrete type.
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every flag false and _unknownFields null, which is the state the parser's factory
    /// starts from before any input is read.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ValidAccessMask() {
    }

    /// <summary>
    /// Copy constructor used by Clone. Every flag is a bool, so copying the field gives an
    /// independent value with no shared state.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ValidAccessMask(ValidAccessMask other) : this() {
      // Each of the twenty-four backing fields is copied here one by one. A flag added to the
      // class must also be added here, or Clone will silently drop it.
      access_ = other.access_;
      entry_ = other.entry_;
      exit_ = other.exit_;
      accessUnderDuress_ = other.accessUnderDuress_;
      entryUnderDuress_ = other.entryUnderDuress_;
      exitUnderDuress_ = other.exitUnderDuress_;
      accessUnderLockdown_ = other.accessUnderLockdown_;
      entryUnderLockdown_ = other.entryUnderLockdown_;
      exitUnderLockdown_ = other.exitUnderLockdown_;
      accessUnderDuressDuringLockdown_ = other.accessUnderDuressDuringLockdown_;
      entryUnderDuressDuringLockdown_ = other.entryUnderDuressDuringLockdown_;
      exitUnderDuressDuringLockdown_ = other.exitUnderDuressDuringLockdown_;
      toggleUnlock_ = other.toggleUnlock_;
      toggleLocked_ = other.toggleLocked_;
      mechanicalKeyAccess_ = other.mechanicalKeyAccess_;
      lockdownInitiated_ = other.lockdownInitiated_;
      lockdownCanceled_ = other.lockdownCanceled_;
      unknownValidAcccessB17_ = other.unknownValidAcccessB17_;
      unknownValidAcccessB18_ = other.unknownValidAcccessB18_;
      unknownValidAcccessB19_ = other.unknownValidAcccessB19_;
      unknownValidAcccessB20_ = other.unknownValidAcccessB20_;
      unknownValidAcccessB21_ = other.unknownValidAcccessB21_;
      unknownValidAcccessB22_ = other.unknownValidAcccessB22_;
      unknownValidAcccessB23_ = other.unknownValidAcccessB23_;
      // The unknown-field set is cloned rather than assigned, so a later merge into either copy
      // does not change the other.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ValidAccessMask Clone() {
      // Deep copy through the copy constructor; this is the only work Clone does.
      return new ValidAccessMask(this);
    }

    /// <summary>Field number for the "access" field.</summary>
    public const int AccessFieldNumber = 1;
    /// <summary>
    /// False is the proto3 default, which is why the write, size, hash and object-merge steps all
    /// skip this field while it is false.
    /// </summary>
    private bool access_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Access {
      // The setter stores the value with no checks or change tracking; nothing else in the class
      // reacts to the assignment.
      get { return access_; }
      set {
        access_ = value;
      }
    }

    /// <summary>Field number for the "entry" field.</summary>
    public const int EntryFieldNumber = 2;
    /// <summary>
    /// Field number 2 with varint wire type gives the tag (2 &lt;&lt; 3) | 0 = 16, which is the
    /// value InternalWriteTo writes and InternalMergeFrom matches.
    /// </summary>
    private bool entry_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Entry {
      get { return entry_; }
      set {
        entry_ = value;
      }
    }

    /// <summary>Field number for the "exit" field.</summary>
    public const int ExitFieldNumber = 3;
    /// <summary>
    /// Field 3 encodes with tag 24, one byte, as for every field numbered below 16.
    /// </summary>
    private bool exit_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Exit {
      get { return exit_; }
      set {
        exit_ = value;
      }
    }

    /// <summary>Field number for the "access_under_duress" field.</summary>
    public const int AccessUnderDuressFieldNumber = 4;
    /// <summary>
    /// The duress flags use field numbers 4 to 6, so their tags are 32, 40 and 48.
    /// </summary>
    private bool accessUnderDuress_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AccessUnderDuress {
      get { return accessUnderDuress_; }
      set {
        accessUnderDuress_ = value;
      }
    }

    /// <summary>Field number for the "entry_under_duress" field.</summary>
    public const int EntryUnderDuressFieldNumber = 5;
    private bool entryUnderDuress_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EntryUnderDuress {
      get { return entryUnderDuress_; }
      set {
        entryUnderDuress_ = value;
      }
    }

    /// <summary>Field number for the "exit_under_duress" field.</summary>
    public const int ExitUnderDuressFieldNumber = 6;
    private bool exitUnderDuress_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ExitUnderDuress {
      get { return exitUnderDuress_; }
      set {
        exitUnderDuress_ = value;
      }
    }

    /// <summary>Field number for the "access_under_lockdown" field.</summary>
    public const int AccessUnderLockdownFieldNumber = 7;
    /// <summary>
    /// The lockdown flags use field numbers 7 to 9, so their tags are 56, 64 and 72.
    /// </summary>
    private bool accessUnderLockdown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AccessUnderLockdown {
      get { return accessUnderLockdown_; }
      set {
        accessUnderLockdown_ = value;
      }
    }

    /// <summary>Field number for the "entry_under_lockdown" field.</summary>
    public const int EntryUnderLockdownFieldNumber = 8;
    private bool entryUnderLockdown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EntryUnderLockdown {
      get { return entryUnderLockdown_; }
      set {
        entryUnderLockdown_ = value;
      }
    }

    /// <summary>Field number for the "exit_under_lockdown" field.</summary>
    public const int ExitUnderLockdownFieldNumber = 9;
    private bool exitUnderLockdown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ExitUnderLockdown {
      get { return exitUnderLockdown_; }
      set {
        exitUnderLockdown_ = value;
      }
    }

    /// <summary>Field number for the "access_under_duress_during_lockdown" field.</summary>
    public const int AccessUnderDuressDuringLockdownFieldNumber = 10;
    /// <summary>
    /// The flags for duress during lockdown use field numbers 10 to 12, so their tags are 80, 88
    /// and 96.
    /// </summary>
    private bool accessUnderDuressDuringLockdown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AccessUnderDuressDuringLockdown {
      get { return accessUnderDuressDuringLockdown_; }
      set {
        accessUnderDuressDuringLockdown_ = value;
      }
    }

    /// <summary>Field number for the "entry_under_duress_during_lockdown" field.</summary>
    public const int EntryUnderDuressDuringLockdownFieldNumber = 11;
    private bool entryUnderDuressDuringLockdown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool EntryUnderDuressDuringLockdown {
      get { return entryUnderDuressDuringLockdown_; }
      set {
        entryUnderDuressDuringLockdown_ = value;
      }
    }

    /// <summary>Field number for the "exit_under_duress_during_lockdown" field.</summary>
    public const int ExitUnderDuressDuringLockdownFieldNumber = 12;
    private bool exitUnderDuressDuringLockdown_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ExitUnderDuressDuringLockdown {
      get { return exitUnderDuressDuringLockdown_; }
      set {
        exitUnderDuressDuringLockdown_ = value;
      }
    }

    /// <summary>Field number for the "toggle_unlock" field.</summary>
    public const int ToggleUnlockFieldNumber = 13;
    /// <summary>
    /// The two toggle flags use field numbers 13 and 14, so their tags are 104 and 112.
    /// </summary>
    private bool toggleUnlock_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ToggleUnlock {
      get { return toggleUnlock_; }
      set {
        toggleUnlock_ = value;
      }
    }

    /// <summary>Field number for the "toggle_locked" field.</summary>
    public const int ToggleLockedFieldNumber = 14;
    private bool toggleLocked_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ToggleLocked {
      get { return toggleLocked_; }
      set {
        toggleLocked_ = value;
      }
    }

    /// <summary>Field number for the "mechanical_key_access" field.</summary>
    public const int MechanicalKeyAccessFieldNumber = 15;
    /// <summary>
    /// Field 15 has the last single-byte tag: (15 &lt;&lt; 3) | 0 = 120, which is still below 128.
    /// </summary>
    private bool mechanicalKeyAccess_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool MechanicalKeyAccess {
      get { return mechanicalKeyAccess_; }
      set {
        mechanicalKeyAccess_ = value;
      }
    }

    /// <summary>Field number for the "lockdown_initiated" field.</summary>
    public const int LockdownInitiatedFieldNumber = 16;
    /// <summary>
    /// Field 16 is the first field whose tag reaches 128. Its varint encoding therefore takes two
    /// bytes, which changes both the WriteRawTag call and the size arithmetic for this field and
    /// every later one.
    /// </summary>
    private bool lockdownInitiated_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool LockdownInitiated {
      get { return lockdownInitiated_; }
      set {
        lockdownInitiated_ = value;
      }
    }

    /// <summary>Field number for the "lockdown_canceled" field.</summary>
    public const int LockdownCanceledFieldNumber = 17;
    /// <summary>
    /// Field 17 gives tag 136, written as the two bytes 136 and 1.
    /// </summary>
    private bool lockdownCanceled_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool LockdownCanceled {
      get { return lockdownCanceled_; }
      set {
        lockdownCanceled_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b17" field.</summary>
    public const int UnknownValidAcccessB17FieldNumber = 18;
    /// <summary>
    /// Field number 18 gives tag (18 &lt;&lt; 3) | 0 = 144. The wire uses this field number,
    /// whatever the property name says.
    /// </summary>
    private bool unknownValidAcccessB17_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB17 {
      get { return unknownValidAcccessB17_; }
      set {
        unknownValidAcccessB17_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b18" field.</summary>
    public const int UnknownValidAcccessB18FieldNumber = 19;
    private bool unknownValidAcccessB18_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB18 {
      get { return unknownValidAcccessB18_; }
      set {
        unknownValidAcccessB18_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b19" field.</summary>
    public const int UnknownValidAcccessB19FieldNumber = 20;
    private bool unknownValidAcccessB19_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB19 {
      get { return unknownValidAcccessB19_; }
      set {
        unknownValidAcccessB19_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b20" field.</summary>
    public const int UnknownValidAcccessB20FieldNumber = 21;
    private bool unknownValidAcccessB20_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB20 {
      get { return unknownValidAcccessB20_; }
      set {
        unknownValidAcccessB20_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b21" field.</summary>
    public const int UnknownValidAcccessB21FieldNumber = 22;
    private bool unknownValidAcccessB21_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB21 {
      get { return unknownValidAcccessB21_; }
      set {
        unknownValidAcccessB21_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b22" field.</summary>
    public const int UnknownValidAcccessB22FieldNumber = 23;
    private bool unknownValidAcccessB22_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB22 {
      get { return unknownValidAcccessB22_; }
      set {
        unknownValidAcccessB22_ = value;
      }
    }

    /// <summary>Field number for the "unknown_valid_acccess_b23" field.</summary>
    public const int UnknownValidAcccessB23FieldNumber = 24;
    /// <summary>
    /// Field 24 is the highest number here; its tag 192 still fits in two varint bytes, so no field
    /// needs a three-byte tag.
    /// </summary>
    private bool unknownValidAcccessB23_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UnknownValidAcccessB23 {
      get { return unknownValidAcccessB23_; }
      set {
        unknownValidAcccessB23_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast yields null for null or for any other type, and the typed overload answers
      // null with false.
      return Equals(other as ValidAccessMask);
    }

    /// <summary>
    /// Checks run in order: null gives false, the same reference gives true, then each flag is
    /// compared and the first mismatch returns false.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ValidAccessMask other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Access != other.Access) return false;
      if (Entry != other.Entry) return false;
      if (Exit != other.Exit) return false;
      if (AccessUnderDuress != other.AccessUnderDuress) return false;
      if (EntryUnderDuress != other.EntryUnderDuress) return false;
      if (ExitUnderDuress != other.ExitUnderDuress) return false;
      if (AccessUnderLockdown != other.AccessUnderLockdown) return false;
      if (EntryUnderLockdown != other.EntryUnderLockdown) return false;
      if (ExitUnderLockdown != other.ExitUnderLockdown) return false;
      if (AccessUnderDuressDuringLockdown != other.AccessUnderDuressDuringLockdown) return false;
      if (EntryUnderDuressDuringLockdown != other.EntryUnderDuressDuringLockdown) return false;
      if (ExitUnderDuressDuringLockdown != other.ExitUnderDuressDuringLockdown) return false;
      if (ToggleUnlock != other.ToggleUnlock) return false;
      if (ToggleLocked != other.ToggleLocked) return false;
      if (MechanicalKeyAccess != other.MechanicalKeyAccess) return false;
      if (LockdownInitiated != other.LockdownInitiated) return false;
      if (LockdownCanceled != other.LockdownCanceled) return false;
      if (UnknownValidAcccessB17 != other.UnknownValidAcccessB17) return false;
      if (UnknownValidAcccessB18 != other.UnknownValidAcccessB18) return false;
      if (UnknownValidAcccessB19 != other.UnknownValidAcccessB19) return false;
      if (UnknownValidAcccessB20 != other.UnknownValidAcccessB20) return false;
      if (UnknownValidAcccessB21 != other.UnknownValidAcccessB21) return false;
      if (UnknownValidAcccessB22 != other.UnknownValidAcccessB22) return false;
      if (UnknownValidAcccessB23 != other.UnknownValidAcccessB23) return false;
      // Unknown fields are compared last. Two instances with identical flags differ if only one of
      // them has kept an unrecognised tag.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1, and each true flag XORs in true.GetHashCode(), which is 1 in .NET. With only
      // Access true the result is 1 ^ 1 = 0; with Access and Entry true it is 1 ^ 1 ^ 1 = 1. The
      // flag part of the hash therefore depends on how many flags are set, not on which ones.
      int hash = 1;
      if (Access != false) hash ^= Access.GetHashCode();
      if (Entry != false) hash ^= Entry.GetHashCode();
      if (Exit != false) hash ^= Exit.GetHashCode();
      if (AccessUnderDuress != false) hash ^= AccessUnderDuress.GetHashCode();
      if (EntryUnderDuress != false) hash ^= EntryUnderDuress.GetHashCode();
      if (ExitUnderDuress != false) hash ^= ExitUnderDuress.GetHashCode();
      if (AccessUnderLockdown != false) hash ^= AccessUnderLockdown.GetHashCode();
      if (EntryUnderLockdown != false) hash ^= EntryUnderLockdown.GetHashCode();
      if (ExitUnderLockdown != false) hash ^= ExitUnderLockdown.GetHashCode();
      if (AccessUnderDuressDuringLockdown != false) hash ^= AccessUnderDuressDuringLockdown.GetHashCode();
      if (EntryUnderDuressDuringLockdown != false) hash ^= EntryUnderDuressDuringLockdown.GetHashCode();
      if (ExitUnderDuressDuringLockdown != false) hash ^= ExitUnderDuressDuringLockdown.GetHashCode();
      if (ToggleUnlock != false) hash ^= ToggleUnlock.GetHashCode();
      if (ToggleLocked != false) hash ^= ToggleLocked.GetHashCode();
      if (MechanicalKeyAccess != false) hash ^= MechanicalKeyAccess.GetHashCode();
      if (LockdownInitiated != false) hash ^= LockdownInitiated.GetHashCode();
      if (LockdownCanceled != false) hash ^= LockdownCanceled.GetHashCode();
      if (UnknownValidAcccessB17 != false) hash ^= UnknownValidAcccessB17.GetHashCode();
      if (UnknownValidAcccessB18 != false) hash ^= UnknownValidAcccessB18.GetHashCode();
      if (UnknownValidAcccessB19 != false) hash ^= UnknownValidAcccessB19.GetHashCode();
      if (UnknownValidAcccessB20 != false) hash ^= UnknownValidAcccessB20.GetHashCode();
      if (UnknownValidAcccessB21 != false) hash ^= UnknownValidAcccessB21.GetHashCode();
      if (UnknownValidAcccessB22 != false) hash ^= UnknownValidAcccessB22.GetHashCode();
      if (UnknownValidAcccessB23 != false) hash ^= UnknownValidAcccessB23.GetHashCode();
      // Kept unrecognised tags are mixed in, so this stays consistent with Equals, which also
      // compares them.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces a JSON rendering through the library's JsonFormatter for logging and debugging;
      // it does not produce the binary form.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage hands control back to InternalWriteTo below, which does the actual
      // encoding.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in ascending field-number order, and each one is written only when it
      // is true. Each write is a tag followed by one varint byte for the bool, so a true Access
      // becomes the two bytes 8 and 1.
      if (Access != false) {
        output.WriteRawTag(8);
        output.WriteBool(Access);
      }
      if (Entry != false) {
        output.WriteRawTag(16);
        output.WriteBool(Entry);
      }
      if (Exit != false) {
        output.WriteRawTag(24);
        output.WriteBool(Exit);
      }
      if (AccessUnderDuress != false) {
        output.WriteRawTag(32);
        output.WriteBool(AccessUnderDuress);
      }
      if (EntryUnderDuress != false) {
        output.WriteRawTag(40);
        output.WriteBool(EntryUnderDuress);
      }
      if (ExitUnderDuress != false) {
        output.WriteRawTag(48);
        output.WriteBool(ExitUnderDuress);
      }
      if (AccessUnderLockdown != false) {
        output.WriteRawTag(56);
        output.WriteBool(AccessUnderLockdown);
      }
      if (EntryUnderLockdown != false) {
        output.WriteRawTag(64);
        output.WriteBool(EntryUnderLockdown);
      }
      if (ExitUnderLockdown != false) {
        output.WriteRawTag(72);
        output.WriteBool(ExitUnderLockdown);
      }
      if (AccessUnderDuressDuringLockdown != false) {
        output.WriteRawTag(80);
        output.WriteBool(AccessUnderDuressDuringLockdown);
      }
      if (EntryUnderDuressDuringLockdown != false) {
        output.WriteRawTag(88);
        output.WriteBool(EntryUnderDuressDuringLockdown);
      }
      if (ExitUnderDuressDuringLockdown != false) {
        output.WriteRawTag(96);
        output.WriteBool(ExitUnderDuressDuringLockdown);
      }
      if (ToggleUnlock != false) {
        output.WriteRawTag(104);
        output.WriteBool(ToggleUnlock);
      }
      if (ToggleLocked != false) {
        output.WriteRawTag(112);
        output.WriteBool(ToggleLocked);
      }
      if (MechanicalKeyAccess != false) {
        output.WriteRawTag(120);
        output.WriteBool(MechanicalKeyAccess);
      }
      if (LockdownInitiated != false) {
        // Tag 128 does not fit in seven bits. As a varint it becomes 0x80 (low seven bits 0 plus
        // the continuation bit) followed by 0x01, which is why two bytes are passed here.
        output.WriteRawTag(128, 1);
        output.WriteBool(LockdownInitiated);
      }
      if (LockdownCanceled != false) {
        output.WriteRawTag(136, 1);
        output.WriteBool(LockdownCanceled);
      }
      if (UnknownValidAcccessB17 != false) {
        // Field 18: 18 << 3 = 144 = 0x90, so the first varint byte is 144 (low bits 0x10 plus the
        // continuation bit) and the second byte is 1.
        output.WriteRawTag(144, 1);
        output.WriteBool(UnknownValidAcccessB17);
      }
      if (UnknownValidAcccessB18 != false) {
        output.WriteRawTag(152, 1);
        output.WriteBool(UnknownValidAcccessB18);
      }
      if (UnknownValidAcccessB19 != false) {
        output.WriteRawTag(160, 1);
        output.WriteBool(UnknownValidAcccessB19);
      }
      if (UnknownValidAcccessB20 != false) {
        output.WriteRawTag(168, 1);
        output.WriteBool(UnknownValidAcccessB20);
      }
      if (UnknownValidAcccessB21 != false) {
        output.WriteRawTag(176, 1);
        output.WriteBool(UnknownValidAcccessB21);
      }
      if (UnknownValidAcccessB22 != false) {
        output.WriteRawTag(184, 1);
        output.WriteBool(UnknownValidAcccessB22);
      }
      if (UnknownValidAcccessB23 != false) {
        // Field 24: 24 << 3 = 192; the low seven bits are 0x40, and with the continuation bit the
        // first byte is 192, followed by 1.
        output.WriteRawTag(192, 1);
        output.WriteBool(UnknownValidAcccessB23);
      }
      // Unrecognised tags read earlier are written after all known flags, so an input that carried
      // them produces output that still carries them.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must match InternalWriteTo byte for byte, because the runtime sizes its buffer from this
      // result. Any change to a tag or a condition there needs the same change here.
      int size = 0;
      // Fields 1 to 15 cost one tag byte plus one bool byte. For example, Access and
      // LockdownInitiated set and nothing else gives 2 + 3 = 5 bytes.
      if (Access != false) {
        size += 1 + 1;
      }
      if (Entry != false) {
        size += 1 + 1;
      }
      if (Exit != false) {
        size += 1 + 1;
      }
      if (AccessUnderDuress != false) {
        size += 1 + 1;
      }
      if (EntryUnderDuress != false) {
        size += 1 + 1;
      }
      if (ExitUnderDuress != false) {
        size += 1 + 1;
      }
      if (AccessUnderLockdown != false) {
        size += 1 + 1;
      }
      if (EntryUnderLockdown != false) {
        size += 1 + 1;
      }
      if (ExitUnderLockdown != false) {
        size += 1 + 1;
      }
      if (AccessUnderDuressDuringLockdown != false) {
        size += 1 + 1;
      }
      if (EntryUnderDuressDuringLockdown != false) {
        size += 1 + 1;
      }
      if (ExitUnderDuressDuringLockdown != false) {
        size += 1 + 1;
      }
      if (ToggleUnlock != false) {
        size += 1 + 1;
      }
      if (ToggleLocked != false) {
        size += 1 + 1;
      }
      if (MechanicalKeyAccess != false) {
        size += 1 + 1;
      }
      // From field 16 on, the tag takes two varint bytes, so each true flag costs 2 + 1 = 3 bytes.
      if (LockdownInitiated != false) {
        size += 2 + 1;
      }
      if (LockdownCanceled != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB17 != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB18 != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB19 != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB20 != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB21 != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB22 != false) {
        size += 2 + 1;
      }
      if (UnknownValidAcccessB23 != false) {
        size += 2 + 1;
      }
      // The kept unknown fields report their own encoded length, which matches what their WriteTo
      // call emits in InternalWriteTo.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ValidAccessMask other) {
      // Merging from null does nothing and does not throw.
      if (other == null) {
        return;
      }
      // Only true values are copied. A false in other never clears a true flag here, so merging
      // can set flags but cannot clear them; the result is the per-flag OR of the two messages.
      if (other.Access != false) {
        Access = other.Access;
      }
      if (other.Entry != false) {
        Entry = other.Entry;
      }
      if (other.Exit != false) {
        Exit = other.Exit;
      }
      if (other.AccessUnderDuress != false) {
        AccessUnderDuress = other.AccessUnderDuress;
      }
      if (other.EntryUnderDuress != false) {
        EntryUnderDuress = other.EntryUnderDuress;
      }
      if (other.ExitUnderDuress != false) {
        ExitUnderDuress = other.ExitUnderDuress;
      }
      if (other.AccessUnderLockdown != false) {
        AccessUnderLockdown = other.AccessUnderLockdown;
      }
      if (other.EntryUnderLockdown != false) {
        EntryUnderLockdown = other.EntryUnderLockdown;
      }
      if (other.ExitUnderLockdown != false) {
        ExitUnderLockdown = other.ExitUnderLockdown;
      }
      if (other.AccessUnderDuressDuringLockdown != false) {
        AccessUnderDuressDuringLockdown = other.AccessUnderDuressDuringLockdown;
      }
      if (other.EntryUnderDuressDuringLockdown != false) {
        EntryUnderDuressDuringLockdown = other.EntryUnderDuressDuringLockdown;
      }
      if (other.ExitUnderDuressDuringLockdown != false) {
        ExitUnderDuressDuringLockdown = other.ExitUnderDuressDuringLockdown;
      }
      if (other.ToggleUnlock != false) {
        ToggleUnlock = other.ToggleUnlock;
      }
      if (other.ToggleLocked != false) {
        ToggleLocked = other.ToggleLocked;
      }
      if (other.MechanicalKeyAccess != false) {
        MechanicalKeyAccess = other.MechanicalKeyAccess;
      }
      if (other.LockdownInitiated != false) {
        LockdownInitiated = other.LockdownInitiated;
      }
      if (other.LockdownCanceled != false) {
        LockdownCanceled = other.LockdownCanceled;
      }
      if (other.UnknownValidAcccessB17 != false) {
        UnknownValidAcccessB17 = other.UnknownValidAcccessB17;
      }
      if (other.UnknownValidAcccessB18 != false) {
        UnknownValidAcccessB18 = other.UnknownValidAcccessB18;
      }
      if (other.UnknownValidAcccessB19 != false) {
        UnknownValidAcccessB19 = other.UnknownValidAcccessB19;
      }
      if (other.UnknownValidAcccessB20 != false) {
        UnknownValidAcccessB20 = other.UnknownValidAcccessB20;
      }
      if (other.UnknownValidAcccessB21 != false) {
        UnknownValidAcccessB21 = other.UnknownValidAcccessB21;
      }
      if (other.UnknownValidAcccessB22 != false) {
        UnknownValidAcccessB22 = other.UnknownValidAcccessB22;
      }
      if (other.UnknownValidAcccessB23 != false) {
        UnknownValidAcccessB23 = other.UnknownValidAcccessB23;
      }
      // Unknown fields from both sides are combined into this instance's set, and the result is
      // reassigned because the merge returns the set to keep.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives the parse and calls InternalMergeFrom below with the prepared parse
      // context.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      // Reads tags until the input is exhausted. Each recognised tag assigns its flag, so later
      // occurrences overwrite earlier ones and the last value on the wire wins.
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; no valid field has tag 0.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag without a case below, including a known field number sent with another wire
            // type (for example 10, which is field 1 length-delimited), is stored here instead of
            // assigned, so its bytes are not lost.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Unlike MergeFrom(ValidAccessMask), a value read from the wire is assigned even when
            // it is false, so an explicit false on the wire clears a flag that was set earlier.
            Access = input.ReadBool();
            break;
          }
          case 16: {
            Entry = input.ReadBool();
            break;
          }
          case 24: {
            Exit = input.ReadBool();
            break;
          }
          case 32: {
            AccessUnderDuress = input.ReadBool();
            break;
          }
          case 40: {
            EntryUnderDuress = input.ReadBool();
            break;
          }
          case 48: {
            ExitUnderDuress = input.ReadBool();
            break;
          }
          case 56: {
            AccessUnderLockdown = input.ReadBool();
            break;
          }
          case 64: {
            EntryUnderLockdown = input.ReadBool();
            break;
          }
          case 72: {
            ExitUnderLockdown = input.ReadBool();
            break;
          }
          case 80: {
            AccessUnderDuressDuringLockdown = input.ReadBool();
            break;
          }
          case 88: {
            EntryUnderDuressDuringLockdown = input.ReadBool();
            break;
          }
          case 96: {
            ExitUnderDuressDuringLockdown = input.ReadBool();
            break;
          }
          case 104: {
            ToggleUnlock = input.ReadBool();
            break;
          }
          case 112: {
            ToggleLocked = input.ReadBool();
            break;
          }
          case 120: {
            MechanicalKeyAccess = input.ReadBool();
            break;
          }
          case 128: {
            // ReadTag returns the decoded varint, so the two bytes 128 and 1 written for field 16
            // arrive here as the single value 128.
            LockdownInitiated = input.ReadBool();
            break;
          }
          case 136: {
            LockdownCanceled = input.ReadBool();
            break;
          }
          case 144: {
            // Tag 144 is field 18 with varint wire type, matching the two bytes 144 and 1 written
            // by InternalWriteTo.
            UnknownValidAcccessB17 = input.ReadBool();
            break;
          }
          case 152: {
            UnknownValidAcccessB18 = input.ReadBool();
            break;
          }
          case 160: {
            UnknownValidAcccessB19 = input.ReadBool();
            break;
          }
          case 168: {
            UnknownValidAcccessB20 = input.ReadBool();
            break;
          }
          case 176: {
            UnknownValidAcccessB21 = input.ReadBool();
            break;
          }
          case 184: {
            UnknownValidAcccessB22 = input.ReadBool();
            break;
          }
          case 192: {
            // Tag 192 is field 24, the highest tag this switch recognises; anything beyond it
            // falls to the default case.
            UnknownValidAcccessB23 = input.ReadBool();
            break;
          }
        }
      }
    }
  }
#endregion
}
#endregion
