/*
 * Builds the protobuf file descriptor for Card.proto once and exposes it through Descriptor. The
 * static constructor decodes an embedded base64 string into serialized descriptor bytes. It then
 * hands them to FileDescriptor.FromGeneratedCode, together with the descriptors of the AuditEvent
 * and DateTime files it depends on and a table linking each of nine message types to its CLR
 * class, parser and property names. C# runs that constructor before the first use of any static
 * member, so callers need no explicit setup call.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.Card {

  /// <summary>Holder for reflection information generated from Card.proto</summary>
  public static class CardReflection {

    #region Descriptor
    /// <summary>File descriptor for Card.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has already run by the time this getter executes. If
      // FromGeneratedCode threw, every access fails with a TypeInitializationException instead of
      // returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and read only through Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Reading the two dependency Descriptor properties below triggers the static constructors of
    /// AuditEventReflection and DateTimeReflection first, so their descriptors exist before this
    /// file's descriptor is built.
    /// </summary>
    static CardReflection() {
      // The chunks are concatenated into one base64 string before decoding, so splitting it across
      // lines does not change the bytes. Malformed base64 throws FormatException. Any edit here
      // must stay consistent with the type table passed to FromGeneratedCode.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgpDYXJkLnByb3RvEg9nb29nbGUucHJvdG9idWYaEEF1ZGl0RXZlbnQucHJv",
            "dG8aDkRhdGVUaW1lLnByb3RvIrIBCgRDYXJkEiMKBHVzZXIYASABKAsyFS5n",
            "b29nbGUucHJvdG9idWYuVXNlchIvCgpwcml2aWxlZ2VzGAIgASgLMhsuZ29v",
            "Z2xlLnByb3RvYnVmLlByaXZpbGVnZXMSJwoGYXVkaXRzGAMgASgLMhcuZ29v",
            "Z2xlLnByb3RvYnVmLkF1ZGl0cxIrCghjcnlwdG9JZBgEIAEoCzIZLmdvb2ds",
            "ZS5wcm90b2J1Zi5DcnlwdG9JZCLXAQoEVXNlchIVCg1mb3JtYXRWZXJzaW9u",
            "GAEgASgNEhAKCHN5c3RlbUlkGAIgASgMEhEKCWVuY29kZWRJZBgDIAEoDBIT",
            "CgtvaWRCaXRDb3VudBgEIAEoDRILCgNvaWQYBSABKAwSMQoOYWN0aXZhdGlv",
            "bkRhdGUYBiABKAsyGS5nb29nbGUucHJvdG9idWYuRGF0ZVRpbWUSMQoOZXhw",
            "aXJhdGlvbkRhdGUYByABKAsyGS5nb29nbGUucHJvdG9idWYuRGF0ZVRpbWUS",
            "CwoDcGluGAggASgMIn0KClByaXZpbGVnZXMSMwoQcmV2YWxpZGF0aW9uRGF0",
            "ZRgBIAEoCzIZLmdvb2dsZS5wcm90b2J1Zi5EYXRlVGltZRI6ChBhY2Nlc3NQ",
            "cml2aWxlZ2VzGAIgAygLMiAuZ29vZ2xlLnByb3RvYnVmLkFjY2Vzc1ByaXZp",
            "bGVnZSIwCgZBdWRpdHMSJgoGYXVkaXRzGAEgAygLMhYuZ29vZ2xlLnByb3Rv",
            "YnVmLkF1ZGl0InIKDURvb3Jab25lVW5pb24SMwoEdHlwZRgBIAEoDjIlLmdv",
            "b2dsZS5wcm90b2J1Zi5Eb29yWm9uZVVuaW9uLkRaVHlwZRIOCgZudW1iZXIY",
            "AiABKA0iHAoGRFpUeXBlEggKBERPT1IQABIICgRaT05FEAEisAEKD0FjY2Vz",
            "c1ByaXZpbGVnZRIyCgpkb29yT3Jab25lGAEgASgLMh4uZ29vZ2xlLnByb3Rv",
            "YnVmLkRvb3Jab25lVW5pb24SLwoKYXR0cmlidXRlcxgCIAEoCzIbLmdvb2ds",
            "ZS5wcm90b2J1Zi5BdHRyaWJ1dGVzEjgKD2FjY2Vzc0ludGVydmFscxgDIAMo",
            "CzIfLmdvb2dsZS5wcm90b2J1Zi5BY2Nlc3NJbnRlcnZhbCKUAQoKQXR0cmli",
            "dXRlcxIWCg5sb2NrRG93bkVuYWJsZRgBIAEoCBIWCg5sb2NrRG93bkNhbmNl",
            "bBgCIAEoCBIOCgZub3JtYWwYAyABKAgSEwoLcGFzc1Rocm91Z2gYBCABKAgS",
            "DgoGdG9nZ2xlGAUgASgIEhAKCGV4dGVuZGVkGAYgASgIEg8KB2ZpcnN0SW4Y",
            "ByABKAgivgEKDkFjY2Vzc0ludGVydmFsEhEKCXN0YXJ0VGltZRgBIAEoDRIQ",
            "CghkdXJhdGlvbhgCIAEoDRIOCgZzdW5kYXkYAyABKAgSDgoGbW9uZGF5GAQg",
            "ASgIEg8KB3R1ZXNkYXkYBSABKAgSEQoJd2VkbmVzZGF5GAYgASgIEhAKCHRo",
            "dXJzZGF5GAcgASgIEg4KBmZyaWRheRgIIAEoCBIQCghzYXR1cmRheRgJIAEo",
            "CBIPCgdob2xpZGF5GAogASgIIoECCghDcnlwdG9JZBIUCgx2ZXJzaW9uTWFq",
            "b3IYASABKA0SFAoMdmVyc2lvbk1pbm9yGAIgASgNEhAKCHNpdGVDb2RlGAMg",
            "ASgMEhQKDGNyZWRlbnRpYWxJZBgEIAEoDBIYChBhY2Nlc3NEYXRhRm9ybWF0",
            "GAUgASgNEhgKEGFjY2Vzc0RhdGFCaXRMZW4YBiABKA0SEgoKYWNjZXNzRGF0",
            "YRgHIAEoDBIfChdleHRlcm5hbGx5UHJpbnRlZE51bWJlchgIIAEoDBIRCglv",
            "cmRlckRhdGEYCSABKAwSCwoDcmZ1GAogASgMEhgKEGRpZ2l0YWxTaWduYXR1",
            "cmUYCyABKAxCPgoXY29tLnByb3hlc3MubW9kZWxzLmNhcmRCCUNvbnN0YW50",
            "c1ABoAEBogIETV9PTKoCC01vZGVscy5DYXJkYgZwcm90bzM="));
      // The outer nulls mean this file declares no top-level enums and no extensions. Entries in
      // the inner array are matched to the descriptor's message types by position, so reordering
      // them would misbind classes. Each property-name list is likewise matched by position to
      // that message's fields; for example, CryptoId lists eleven names. DoorZoneUnion is the only
      // entry that supplies a nested enum, DZType. The property name Audits_ carries a trailing
      // underscore because the protobuf C# generator renames a field that would otherwise share
      // its enclosing class's name.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Models.Shared.AuditEventReflection.Descriptor, global::Models.Shared.DateTimeReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.Card), global::Models.Card.Card.Parser, new[]{ "User", "Privileges", "Audits", "CryptoId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.User), global::Models.Card.User.Parser, new[]{ "FormatVersion", "SystemId", "EncodedId", "OidBitCount", "Oid", "ActivationDate", "ExpirationDate", "Pin" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.Privileges), global::Models.Card.Privileges.Parser, new[]{ "RevalidationDate", "AccessPrivileges" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.Audits), global::Models.Card.Audits.Parser, new[]{ "Audits_" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.DoorZoneUnion), global::Models.Card.DoorZoneUnion.Parser, new[]{ "Type", "Number" }, null, new[]{ typeof(global::Models.Card.DoorZoneUnion.Types.DZType) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.AccessPrivilege), global::Models.Card.AccessPrivilege.Parser, new[]{ "DoorOrZone", "Attributes", "AccessIntervals" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.Attributes), global::Models.Card.Attributes.Parser, new[]{ "LockDownEnable", "LockDownCancel", "Normal", "PassThrough", "Toggle", "Extended", "FirstIn" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.AccessInterval), global::Models.Card.AccessInterval.Parser, new[]{ "StartTime", "Duration", "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Holiday" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Models.Card.CryptoId), global::Models.Card.CryptoId.Parser, new[]{ "VersionMajor", "VersionMinor", "SiteCode", "CredentialId", "AccessDataFormat", "AccessDataBitLen", "AccessData", "ExternallyPrintedNumber", "OrderData", "Rfu", "DigitalSignature" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
