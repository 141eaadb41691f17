#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>Holder for reflection information generated from switchtech.proto</summary>
  public static partial class SwitchtechReflection {
    #region Descriptor
    /// <summary>
    /// Stays null until the static constructor assigns it, and is assigned nowhere else. After that
    /// one assignment the same descriptor instance is shared by every caller.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Reading this property is a static member access, so C# runs the static constructor first.
    /// Callers therefore never see the field in its unassigned state. If building the descriptor
    /// throws, this access and every later one in the same process fails with
    /// TypeInitializationException instead of returning null.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the shared instance without copying it or rebuilding it on each call.
      get { return descriptor; }
    }

    /// <summary>
    /// The runtime runs this constructor at most once, before the first use of Descriptor.
    /// Concurrent first readers wait for it to finish. All descriptor construction happens here, so
    /// a failure here leaves the whole class unusable for the rest of the process.
    /// </summary>
    static SwitchtechReflection() {
      // The concatenated chunks form one Base64 text, and Convert.FromBase64String throws
      // FormatException if it is malformed. The resulting bytes are the serialized schema that the
      // runtime parses. Changing any chunk alters the schema itself, so a hand edit can leave it
      // out of step with the type list passed below, or make parsing fail.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBzd2l0Y2h0ZWNoLnByb3RvEhNzd2l0Y2h0ZWNoLnByb3RvYnVmIi4KG0Js",
            "YWNrbGlzdGVkQWN0aXZlRGV2aWNlTGlzdBIPCgdlbnRyaWVzGAEgAygFIkwK",
            "E0Zpcm13YXJlVmVyc2lvbkxpc3QSNQoHZW50cmllcxgBIAMoCzIkLnN3aXRj",
            "aHRlY2gucHJvdG9idWYuRmlybXdhcmVWZXJzaW9uIl4KHE5vdGlmaWNhdGlv",
            "blN1YnNjcmlwdGlvbkxpc3QSPgoHZW50cmllcxgBIAMoCzItLnN3aXRjaHRl",
            "Y2gucHJvdG9idWYuTm90aWZpY2F0aW9uU3Vic2NyaXB0aW9uIrsCCgdBY2Nv",
            "dW50EgoKAmlkGAEgASgFEgwKBG5hbWUYAiABKAkSHAoPd2hpdGVsYWJlbF9m",
            "aWxlGAMgASgJSACIAQESRwoVZmlybXdhcmVfdmVyc2lvbl9saXN0GAQgASgL",
            "Miguc3dpdGNodGVjaC5wcm90b2J1Zi5GaXJtd2FyZVZlcnNpb25MaXN0Eh4K",
            "FnBhc3NpdmVfZGV2aWNlX2VuYWJsZWQYBSABKAgSIAoYZmFycG9pbnRlX3Jl",
            "YWRlcl9lbmFibGVkGAYgASgIElkKHm5vdGlmaWNhdGlvbl9zdWJzY3JpcHRp",
            "b25fbGlzdBgHIAEoCzIxLnN3aXRjaHRlY2gucHJvdG9idWYuTm90aWZpY2F0",
            "aW9uU3Vic2NyaXB0aW9uTGlzdEISChBfd2hpdGVsYWJlbF9maWxlItgBCgRT",
            "aXRlEgoKAmlkGAEgASgFEhIKCmFjY291bnRfaWQYAiABKAUSDAoEbmFtZRgD",
            "IAEoCRJACg9iYWNrZ3JvdW5kX21vZGUYBCABKA4yJy5zd2l0Y2h0ZWNoLnBy",
            "b3RvYnVmLlNpdGVCYWNrZ3JvdW5kTW9kZRI2Cgxjb250YWN0X2luZm8YBSAB",
            "KAsyIC5zd2l0Y2h0ZWNoLnByb3RvYnVmLkNvbnRhY3RJbmZvEigKIHNlbGZf",
            "YXNzaWduZWRfcGluX21pbmltdW1fbGVuZ3RoGAYgASgFIqQCCgNLZXkSEgoK",
            "a2V5X251bWJlchgBIAEoDBIPCgdzaXRlX2lkGAIgASgFEhoKEnJlZ2lzdHJh",
            "dGlvbl90b2tlbhgDIAEoCRIqCgRyb2xlGAQgASgOMhwuc3dpdGNodGVjaC5w",
            "cm90b2J1Zi5LZXlSb2xlEiIKGnJlcXVpcmVfcGVyaW1ldGVyX2NoZWNrX2lu",
            "GAUgASgIElgKHmJsYWNrbGlzdGVkX2FjdGl2ZV9kZXZpY2VfbGlzdBgGIAEo",
            "CzIwLnN3aXRjaHRlY2gucHJvdG9idWYuQmxhY2tsaXN0ZWRBY3RpdmVEZXZp",
            "Y2VMaXN0EjIKCG1ldGFkYXRhGAogASgLMiAuc3dpdGNodGVjaC5wcm90b2J1",
            "Zi5LZXlNZXRhZGF0YSJpCgtLZXlNZXRhZGF0YRIuCgZzdGF0dXMYASABKA4y",
            "Hi5zd2l0Y2h0ZWNoLnByb3RvYnVmLktleVN0YXR1cxIqCgR0eXBlGAIgASgO",
            "Mhwuc3dpdGNodGVjaC5wcm90b2J1Zi5LZXlUeXBlIvEBChRBY3RpdmVEZXZp",
            "Y2VNZXRhZGF0YRIKCgJpZBgBIAEoBRIzCgR0eXBlGAMgASgOMiUuc3dpdGNo",
            "dGVjaC5wcm90b2J1Zi5BY3RpdmVEZXZpY2VUeXBlEiYKGWJhdHRlcnlfcGVy",
            "Y2VudF9yZW1haW5pbmcYBCABKA1IAIgBARIdChBmaXJtd2FyZV92ZXJzaW9u",
            "GAUgASgJSAGIAQESHgoWY29uZmlndXJhdGlvbl9yZXF1aXJlZBgGIAEoCEIc",
            "ChpfYmF0dGVyeV9wZXJjZW50X3JlbWFpbmluZ0ITChFfZmlybXdhcmVfdmVy",
            "c2lvbiK5AQoNUGFzc2l2ZURldmljZRIKCgJpZBgBIAEoBRIPCgdzaXRlX2lk",
            "GAIgASgFEgwKBG5hbWUYAyABKAkSGwoTcmVxdWlyZV9tdWx0aWZhY3RvchgE",
            "IAEoCBIiChpwcm92aWRlX3BlcmltZXRlcl9jaGVja19pbhgFIAEoCBI8Cght",
            "ZXRhZGF0YRgKIAEoCzIqLnN3aXRjaHRlY2gucHJvdG9idWYuUGFzc2l2ZURl",
            "dmljZU1ldGFkYXRhIucBChVQYXNzaXZlRGV2aWNlTWV0YWRhdGESNAoEdHlw",
            "ZRgBIAEoDjImLnN3aXRjaHRlY2gucHJvdG9idWYuUGFzc2l2ZURldmljZVR5",
            "cGUSJgoZYmF0dGVyeV9wZXJjZW50X3JlbWFpbmluZxgCIAEoDUgAiAEBEh0K",
            "EGZpcm13YXJlX3ZlcnNpb24YAyABKAlIAYgBARIeChZjb25maWd1cmF0aW9u",
            "X3JlcXVpcmVkGAQgASgIQhwKGl9iYXR0ZXJ5X3BlcmNlbnRfcmVtYWluaW5n",
            "QhMKEV9maXJtd2FyZV92ZXJzaW9uIssBChdBY2Nlc3NvcnlEZXZpY2VNZXRh",
            "ZGF0YRI2CgR0eXBlGAEgASgOMiguc3dpdGNodGVjaC5wcm90b2J1Zi5BY2Nl",
            "c3NvcnlEZXZpY2VUeXBlEiYKGWJhdHRlcnlfcGVyY2VudF9yZW1haW5pbmcY",
            "AiABKA1IAIgBARIdChBmaXJtd2FyZV92ZXJzaW9uGAMgASgJSAGIAQFCHAoa",
            "X2JhdHRlcnlfcGVyY2VudF9yZW1haW5pbmdCEwoRX2Zpcm13YXJlX3ZlcnNp",
            "b24iUQoPRmlybXdhcmVWZXJzaW9uEi0KBHR5cGUYASABKA4yHy5zd2l0Y2h0",
            "ZWNoLnByb3RvYnVmLkRldmljZVR5cGUSDwoHdmVyc2lvbhgCIAEoCSJlCgtD",
            "b250YWN0SW5mbxIRCgRuYW1lGAEgASgJSACIAQESEgoFcGhvbmUYAiABKAlI",
            "AYgBARISCgVlbWFpbBgDIAEoCUgCiAEBQgcKBV9uYW1lQggKBl9waG9uZUII",
            "CgZfZW1haWwiMwoYTm90aWZpY2F0aW9uU3Vic2NyaXB0aW9uEg8KBWVtYWls",
            "GAEgASgJSABCBgoEdHlwZSpKCgdLZXlSb2xlEhgKFEtFWV9ST0xFX1VOU1BF",
            "Q0lGSUVEEAASEQoNS0VZX1JPTEVfVVNFUhABEhIKDktFWV9ST0xFX0FETUlO",
            "EAIqdQoJS2V5U3RhdHVzEhoKFktFWV9TVEFUVVNfVU5TUEVDSUZJRUQQABIY",
            "ChRLRVlfU1RBVFVTX1VOQ0xBSU1FRBABEhoKFktFWV9TVEFUVVNfSU5fUFJP",
            "R1JFU1MQAhIWChJLRVlfU1RBVFVTX0NMQUlNRUQQAypJCgdLZXlUeXBlEhgK",
            "FEtFWV9UWVBFX1VOU1BFQ0lGSUVEEAASEgoOS0VZX1RZUEVfUEhPTkUQARIQ",
            "CgxLRVlfVFlQRV9GT0IQAipzCgpEZXZpY2VUeXBlEhsKF0RFVklDRV9UWVBF",
            "X1VOU1BFQ0lGSUVEEAASFAoQREVWSUNFX1RZUEVfQ09SRRABEh0KGURFVklD",
            "RV9UWVBFX1JFQURFUl9BRERfT04QChITCg9ERVZJQ0VfVFlQRV9GT0IQFCpT",
            "ChBBY3RpdmVEZXZpY2VUeXBlEiIKHkFDVElWRV9ERVZJQ0VfVFlQRV9VTlNQ",
            "RUNJRklFRBAAEhsKF0FDVElWRV9ERVZJQ0VfVFlQRV9DT1JFEAEqXwoRUGFz",
            "c2l2ZURldmljZVR5cGUSIwofUEFTU0lWRV9ERVZJQ0VfVFlQRV9VTlNQRUNJ",
            "RklFRBAAEiUKIVBBU1NJVkVfREVWSUNFX1RZUEVfUkVBREVSX0FERF9PThAK",
            "KlsKE0FjY2Vzc29yeURldmljZVR5cGUSJQohQUNDRVNTT1JZX0RFVklDRV9U",
            "WVBFX1VOU1BFQ0lGSUVEEAASHQoZQUNDRVNTT1JZX0RFVklDRV9UWVBFX0ZP",
            "QhAUKqsBChJTaXRlQmFja2dyb3VuZE1vZGUSJAogU0lURV9CQUNLR1JPVU5E",
            "X01PREVfVU5TUEVDSUZJRUQQABIgChxTSVRFX0JBQ0tHUk9VTkRfTU9ERV9F",
            "TkFCTEVEEAESKgomU0lURV9CQUNLR1JPVU5EX01PREVfRVhURVJJT1JfRElT",
            "QUJMRUQQAhIhCh1TSVRFX0JBQ0tHUk9VTkRfTU9ERV9ESVNBQkxFRBADQlIK",
            "ImNvbS5iZXN0YWNjZXNzLnN3aXRjaHRlY2gucHJvdG9idWaqAitjb20uYmVz",
            "dGFjY2Vzcy5zd2l0Y2h0ZWNoLnByb3RvYnVmLmNvbXBpbGVkYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyRole), typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyStatus), typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyType), typeof(global::com.pelderix.switchtech.protobuf.compiled.DeviceType), typeof(global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceType), typeof(global::com.pelderix.switchtech.protobuf.compiled.PassiveDeviceType), typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessoryDeviceType), typeof(global::com.pelderix.switchtech.protobuf.compiled.SiteBackgroundMode), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.BlacklistedActiveDeviceList), global::com.pelderix.switchtech.protobuf.compiled.BlacklistedActiveDeviceList.Parser, new[]{ "Entries" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.FirmwareVersionList), global::com.pelderix.switchtech.protobuf.compiled.FirmwareVersionList.Parser, new[]{ "Entries" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.NotificationSubscriptionList), global::com.pelderix.switchtech.protobuf.compiled.NotificationSubscriptionList.Parser, new[]{ "Entries" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Account), global::com.pelderix.switchtech.protobuf.compiled.Account.Parser, new[]{ "Id", "Name", "WhitelabelFile", "FirmwareVersionList", "PassiveDeviceEnabled", "FarpointeReaderEnabled", "NotificationSubscriptionList" }, new[]{ "WhitelabelFile" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Site), global::com.pelderix.switchtech.protobuf.compiled.Site.Parser, new[]{ "Id", "AccountId", "Name", "BackgroundMode", "ContactInfo", "SelfAssignedPinMinimumLength" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Key), global::com.pelderix.switchtech.protobuf.compiled.Key.Parser, new[]{ "KeyNumber", "SiteId", "RegistrationToken", "Role", "RequirePerimeterCheckIn", "BlacklistedActiveDeviceList", "Metadata" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyMetadata), global::com.pelderix.switchtech.protobuf.compiled.KeyMetadata.Parser, new[]{ "Status", "Type" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceMetadata), global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceMetadata.Parser, new[]{ "Id", "Type", "BatteryPercentRemaining", "FirmwareVersion", "ConfigurationRequired" }, new[]{ "BatteryPercentRemaining", "FirmwareVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.PassiveDevice), global::com.pelderix.switchtech.protobuf.compiled.PassiveDevice.Parser, new[]{ "Id", "SiteId", "Name", "RequireMultifactor", "ProvidePerimeterCheckIn", "Metadata" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.PassiveDeviceMetadata), global::com.pelderix.switchtech.protobuf.compiled.PassiveDeviceMetadata.Parser, new[]{ "Type", "BatteryPercentRemaining", "FirmwareVersion", "ConfigurationRequired" }, new[]{ "BatteryPercentRemaining", "FirmwareVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessoryDeviceMetadata), global::com.pelderix.switchtech.protobuf.compiled.AccessoryDeviceMetadata.Parser, new[]{ "Type", "BatteryPercentRemaining", "FirmwareVersion" }, new[]{ "BatteryPercentRemaining", "FirmwareVersion" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.FirmwareVersion), global::com.pelderix.switchtech.protobuf.compiled.FirmwareVersion.Parser, new[]{ "Type", "Version" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ContactInfo), global::com.pelderix.switchtech.protobuf.compiled.ContactInfo.Parser, new[]{ "Name", "Phone", "Email" }, new[]{ "Name", "Phone", "Email" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.NotificationSubscription), global::com.pelderix.switchtech.protobuf.compiled.NotificationSubscription.Parser, new[]{ "Email" }, new[]{ "Type" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
