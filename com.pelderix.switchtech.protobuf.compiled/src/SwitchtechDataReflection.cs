#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace com.pelderix.switchtech.protobuf.compiled {
  /// <summary>
  /// Holds no instance state, and its only shared state is the descriptor field, so every reader of
  /// Descriptor sees the same object. The library pairs the enum list and the message list below
  /// with the entries in the encoded bytes by position, not by name lookup in the bytes. So the
  /// bytes and these lists must change together. Adding a message to the bytes without a
  /// GeneratedClrTypeInfo at the matching index, or the reverse, makes initialization throw or
  /// binds a message to the wrong class. Messages without oneofs pass null as their oneof list, not
  /// an empty array.
  /// </summary>
  public static class SwitchtechDataReflection {

      #region Descriptor
      /// <summary>
      /// Reading this property makes the runtime run the static constructor first if it has not yet
      /// run, so a caller never sees the field before it is assigned. If the constructor threw,
      /// every access here throws TypeInitializationException instead. The causes include malformed
      /// Base64 or a name in the type map that matches no member. The class then stays unusable for
      /// the rest of the process (or AppDomain), with no retry.
      /// </summary>
      public static pbr::FileDescriptor Descriptor {
          // Hands back the one cached object rather than building a fresh descriptor, so repeated
          // calls return the same reference and cost only a field read.
          get { return descriptor; }
      }
      /// <summary>
      /// Assigned only in the static constructor, and nothing else in this class writes it. The
      /// runtime runs that constructor once, and other threads that touch the class wait until it
      /// finishes, so readers need no lock of their own to see the finished value.
      /// </summary>
      private static pbr::FileDescriptor descriptor;

      /// <summary>
      /// Runs two steps in a fixed order: decode the Base64 text into bytes, then build the
      /// descriptor from those bytes and the CLR type map. The field is assigned only after both
      /// steps succeed. So a failure in either step leaves descriptor null, and the first code to
      /// touch the class gets a TypeInitializationException that wraps the original exception.
      /// </summary>
      static SwitchtechDataReflection() {
          // string.Concat joins the fragments into one Base64 text; the split points carry no
          // meaning, only the joined sequence does. Every 4 Base64 characters carry 3 bytes, so a
          // 60-character fragment yields 45 bytes. The single '=' that ends the last fragment
          // marks a final group that carries only 2 bytes. Convert.FromBase64String throws
          // FormatException if the joined length is not a multiple of 4 or a stray character
          // appears. A hand edit to any fragment therefore breaks the whole descriptor, not just
          // one field.
          byte[] descriptorData = global::System.Convert.FromBase64String(
              string.Concat(
                  "ChVzd2l0Y2h0ZWNoX2RhdGEucHJvdG8SE3N3aXRjaHRlY2gucHJvdG9idWYi",
                  "HwoOQmlnSW50ZWdlckRhdGESDQoFYnl0ZXMYASABKAwiHgoMRGF0ZVRpbWVE",
                  "YXRhEg4KBm1pbGxpcxgBIAEoAyI3CgtTcWxEYXRlRGF0YRIMCgR5ZWFyGAEg",
                  "ASgNEg0KBW1vbnRoGAIgASgNEgsKA2RheRgDIAEoDSI7CgtTcWxUaW1lRGF0",
                  "YRIMCgRob3VyGAEgASgNEg4KBm1pbnV0ZRgCIAEoDRIOCgZzZWNvbmQYAyAB",
                  "KA0iggQKB0tleURhdGESCgoCaWQYCyABKAUSDAoEbmFtZRgKIAEoCRIUCgdl",
                  "bmFibGVkGBIgASgISACIAQESOQoJZWZmZWN0aXZlGBQgASgLMiEuc3dpdGNo",
                  "dGVjaC5wcm90b2J1Zi5EYXRlVGltZURhdGFIAYgBARI3CgdleHBpcmVzGBUg",
                  "ASgLMiEuc3dpdGNodGVjaC5wcm90b2J1Zi5EYXRlVGltZURhdGFIAogBARIa",
                  "Cg1rZXlfaG9sZGVyX2lkGBYgASgFSAOIAQESHAoPa2V5X3RlbXBsYXRlX2lk",
                  "GBcgASgFSASIAQESPAoPa2V5X2lkZW50aWZpZXJzGB4gASgLMiMuc3dpdGNo",
                  "dGVjaC5wcm90b2J1Zi5LZXlJZGVudGlmaWVycxJDChBhY2Nlc3NfbW9kaWZp",
                  "ZXJzGCIgASgLMiQuc3dpdGNodGVjaC5wcm90b2J1Zi5BY2Nlc3NNb2RpZmll",
                  "cnNIBYgBARI1Cgpwcml2aWxlZ2VzGCQgAygLMiEuc3dpdGNodGVjaC5wcm90",
                  "b2J1Zi5LZXlQcml2aWxlZ2VCCgoIX2VuYWJsZWRCDAoKX2VmZmVjdGl2ZUIK",
                  "CghfZXhwaXJlc0IQCg5fa2V5X2hvbGRlcl9pZEISChBfa2V5X3RlbXBsYXRl",
                  "X2lkQhMKEV9hY2Nlc3NfbW9kaWZpZXJzIvUCCglLZXlIb2xkZXISCgoCaWQY",
                  "CyABKAUSFAoHZW5hYmxlZBgUIAEoCEgAiAEBEjkKCWVmZmVjdGl2ZRgeIAEo",
                  "CzIhLnN3aXRjaHRlY2gucHJvdG9idWYuRGF0ZVRpbWVEYXRhSAGIAQESNwoH",
                  "ZXhwaXJlcxgfIAEoCzIhLnN3aXRjaHRlY2gucHJvdG9idWYuRGF0ZVRpbWVE",
                  "YXRhSAKIAQESQwoQYWNjZXNzX21vZGlmaWVycxgqIAEoCzIkLnN3aXRjaHRl",
                  "Y2gucHJvdG9idWYuQWNjZXNzTW9kaWZpZXJzSAOIAQESPAoKcHJpdmlsZWdl",
                  "cxgsIAMoCzIoLnN3aXRjaHRlY2gucHJvdG9idWYuS2V5SG9sZGVyUHJpdmls",
                  "ZWdlcxIUCgxrZXlfZGF0YV9pZHMYLiADKAVCCgoIX2VuYWJsZWRCDAoKX2Vm",
                  "ZmVjdGl2ZUIKCghfZXhwaXJlc0ITChFfYWNjZXNzX21vZGlmaWVycyLyAgoJ",
                  "UHJpdmlsZWdlEgoKAmlkGAwgASgFEgwKBG5hbWUYCiABKAkSOQoJZWZmZWN0",
                  "aXZlGA8gASgLMiEuc3dpdGNodGVjaC5wcm90b2J1Zi5EYXRlVGltZURhdGFI",
                  "AYgBARI3CgdleHBpcmVzGBAgASgLMiEuc3dpdGNodGVjaC5wcm90b2J1Zi5E",
                  "YXRlVGltZURhdGFIAogBARIwCgR0eXBlGBIgASgOMiIuc3dpdGNodGVjaC5w",
                  "cm90b2J1Zi5Qcml2aWxlZ2VUeXBlEkAKEGFjY2Vzc19wcml2aWxlZ2UYZSAB",
                  "KAsyJC5zd2l0Y2h0ZWNoLnByb3RvYnVmLkFjY2Vzc1ByaXZpbGVnZUgAEjwK",
                  "DnJvbGVfcHJpdmlsZWdlGGcgASgLMiIuc3dpdGNodGVjaC5wcm90b2J1Zi5S",
                  "b2xlUHJpdmlsZWdlSABCCwoJZXh0ZW5zaW9uQgwKCl9lZmZlY3RpdmVCCgoI",
                  "X2V4cGlyZXMiXAoIU2NoZWR1bGUSCgoCaWQYDiABKAUSDAoEbmFtZRgKIAEo",
                  "CRI2CghlbGVtZW50cxgQIAMoCzIkLnN3aXRjaHRlY2gucHJvdG9idWYuU2No",
                  "ZWR1bGVFbGVtZW50IscBCgVTcGFjZRIKCgJpZBgOIAEoBRIMCgRuYW1lGAog",
                  "ASgJEiwKBHR5cGUYHCABKA4yHi5zd2l0Y2h0ZWNoLnByb3RvYnVmLlNwYWNl",
                  "VHlwZRItCghwb2xpY2llcxg4IAMoCzIbLnN3aXRjaHRlY2gucHJvdG9idWYu",
                  "UG9saWN5EjoKDWFjdGl2ZV9kZXZpY2UYayABKAsyIS5zd2l0Y2h0ZWNoLnBy",
                  "b3RvYnVmLkFjdGl2ZURldmljZUgAQgsKCWV4dGVuc2lvbiLgAgoHSG9saWRh",
                  "eRIKCgJpZBgMIAEoBRIMCgRuYW1lGAogASgJEjcKDWhvbGlkYXlfdHlwZXMY",
                  "DiADKA4yIC5zd2l0Y2h0ZWNoLnByb3RvYnVmLkhvbGlkYXlUeXBlEi4KBGRh",
                  "dGUYECABKAsyIC5zd2l0Y2h0ZWNoLnByb3RvYnVmLlNxbERhdGVEYXRhEjQK",
                  "BXN0YXJ0GBYgASgLMiAuc3dpdGNodGVjaC5wcm90b2J1Zi5TcWxUaW1lRGF0",
                  "YUgAiAEBEjMKBHN0b3AYFyABKAsyIC5zd2l0Y2h0ZWNoLnByb3RvYnVmLlNx",
                  "bFRpbWVEYXRhSAGIAQESGAoLZGF5c19yZXBlYXQYESABKA1IAogBARIZCgx5",
                  "ZWFyc19yZXBlYXQYEyABKA1IA4gBAUIICgZfc3RhcnRCBwoFX3N0b3BCDgoM",
                  "X2RheXNfcmVwZWF0Qg8KDV95ZWFyc19yZXBlYXQi3gEKDktleUlkZW50aWZp",
                  "ZXJzEjcKCmtleV9udW1iZXIYASABKAsyIy5zd2l0Y2h0ZWNoLnByb3RvYnVm",
                  "LkJpZ0ludGVnZXJEYXRhEhoKDWZhY2lsaXR5X2NvZGUYAiABKAVIAIgBARI8",
                  "Cgppc3N1ZV9jb2RlGAMgASgLMiMuc3dpdGNodGVjaC5wcm90b2J1Zi5CaWdJ",
                  "bnRlZ2VyRGF0YUgBiAEBEhAKA3BpbhgEIAEoCUgCiAEBQhAKDl9mYWNpbGl0",
                  "eV9jb2RlQg0KC19pc3N1ZV9jb2RlQgYKBF9waW4iKAoPQWNjZXNzTW9kaWZp",
                  "ZXJzEhUKDWV4dGVuZGVkX3RpbWUYAyABKAgiJAoMS2V5UHJpdmlsZWdlEhQK",
                  "DHByaXZpbGVnZV9pZBgIIAEoBSIrChNLZXlIb2xkZXJQcml2aWxlZ2VzEhQK",
                  "DHByaXZpbGVnZV9pZBgIIAEoBSJQCg9BY2Nlc3NQcml2aWxlZ2USPQoIZWxl",
                  "bWVudHMYASADKAsyKy5zd2l0Y2h0ZWNoLnByb3RvYnVmLkFjY2Vzc1ByaXZp",
                  "bGVnZUVsZW1lbnQi1AEKFkFjY2Vzc1ByaXZpbGVnZUVsZW1lbnQSHQoQYWN0",
                  "aXZlX2RldmljZV9pZBgEIAEoBUgAiAEBEhQKB2FyZWFfaWQYBSABKAVIAYgB",
                  "ARJLChRzY2hlZHVsZV9yZXN0cmljdGlvbhgHIAEoCzIoLnN3aXRjaHRlY2gu",
                  "cHJvdG9idWYuU2NoZWR1bGVSZXN0cmljdGlvbkgCiAEBQhMKEV9hY3RpdmVf",
                  "ZGV2aWNlX2lkQgoKCF9hcmVhX2lkQhcKFV9zY2hlZHVsZV9yZXN0cmljdGlv",
                  "biIqChNTY2hlZHVsZVJlc3RyaWN0aW9uEhMKC3NjaGVkdWxlX2lkGAEgASgF",
                  "IkwKDVJvbGVQcml2aWxlZ2USOwoIZWxlbWVudHMYASADKAsyKS5zd2l0Y2h0",
                  "ZWNoLnByb3RvYnVmLlJvbGVQcml2aWxlZ2VFbGVtZW50IiwKFFJvbGVQcml2",
                  "aWxlZ2VFbGVtZW50EhQKDHByaXZpbGVnZV9pZBgIIAEoBSL4AQoPU2NoZWR1",
                  "bGVFbGVtZW50Ei4KBGRheXMYAiADKA4yIC5zd2l0Y2h0ZWNoLnByb3RvYnVm",
                  "LlNjaGVkdWxlRGF5EjcKDWhvbGlkYXlfdHlwZXMYBCADKA4yIC5zd2l0Y2h0",
                  "ZWNoLnByb3RvYnVmLkhvbGlkYXlUeXBlEjQKBXN0YXJ0GAUgASgLMiAuc3dp",
                  "dGNodGVjaC5wcm90b2J1Zi5TcWxUaW1lRGF0YUgAiAEBEjMKBHN0b3AYBiAB",
                  "KAsyIC5zd2l0Y2h0ZWNoLnByb3RvYnVmLlNxbFRpbWVEYXRhSAGIAQFCCAoG",
                  "X3N0YXJ0QgcKBV9zdG9wImkKDEFjdGl2ZURldmljZRI3CgZjb25maWcYASAB",
                  "KAsyJy5zd2l0Y2h0ZWNoLnByb3RvYnVmLkFjdGl2ZURldmljZUNvbmZpZxIU",
                  "CgdhcmVhX2lkGAQgASgFSACIAQFCCgoIX2FyZWFfaWQikwEKEkFjdGl2ZURl",
                  "dmljZUNvbmZpZxJICg9hY2Nlc3Nfc2V0dGluZ3MYBiABKAsyLy5zd2l0Y2h0",
                  "ZWNoLnByb3RvYnVmLkFjdGl2ZURldmljZUFjY2Vzc1NldHRpbmdzEhQKDG9w",
                  "ZXJhdGVfdGltZRgOIAEoDRIdChVleHRlbmRlZF9vcGVyYXRlX3RpbWUYDyAB",
                  "KA0ifAoaQWN0aXZlRGV2aWNlQWNjZXNzU2V0dGluZ3MSSQoWZGVmYXVsdF9h",
                  "Y2Nlc3Nfc2V0dGluZxgBIAEoDjIpLnN3aXRjaHRlY2gucHJvdG9idWYuRGVm",
                  "YXVsdEFjY2Vzc1NldHRpbmcSEwoLcmVxdWlyZV9waW4YBCABKAgimgEKBlBv",
                  "bGljeRItCgR0eXBlGAIgASgOMh8uc3dpdGNodGVjaC5wcm90b2J1Zi5Qb2xp",
                  "Y3lUeXBlElQKG2FjY2Vzc19tb2RlX3NjaGVkdWxlX3BvbGljeRhkIAEoCzIt",
                  "LnN3aXRjaHRlY2gucHJvdG9idWYuQWNjZXNzTW9kZVNjaGVkdWxlUG9saWN5",
                  "SABCCwoJZXh0ZW5zaW9uImUKGEFjY2Vzc01vZGVTY2hlZHVsZVBvbGljeRI0",
                  "CgthY2Nlc3NfbW9kZRgBIAEoDjIfLnN3aXRjaHRlY2gucHJvdG9idWYuQWNj",
                  "ZXNzTW9kZRITCgtzY2hlZHVsZV9pZBgCIAEoBSpzCgpBY2Nlc3NNb2RlEhsK",
                  "F0FDQ0VTU19NT0RFX1VOU1BFQ0lGSUVEEAASFgoSQUNDRVNTX01PREVfTE9D",
                  "S0VEEAESEwoPQUNDRVNTX01PREVfS0VZEAISGwoXQUNDRVNTX01PREVfS0VZ",
                  "X0FORF9QSU4QAypdChREZWZhdWx0QWNjZXNzU2V0dGluZxIhCh1ERUZBVUxU",
                  "X0FDQ0VTU19TRVRUSU5HX0xPQ0tFRBAAEiIKHkRFRkFVTFRfQUNDRVNTX1NF",
                  "VFRJTkdfQUxMT1dFRBACKk8KClBvbGljeVR5cGUSGwoXUE9MSUNZX1RZUEVf",
                  "VU5TUEVDSUZJRUQQABIkCiBQT0xJQ1lfVFlQRV9BQ0NFU1NfTU9ERV9TQ0hF",
                  "RFVMRRABKkMKDVByaXZpbGVnZVR5cGUSGQoVUFJJVklMRUdFX1RZUEVfQUND",
                  "RVNTEAASFwoTUFJJVklMRUdFX1RZUEVfUk9MRRADKqkBCgtTY2hlZHVsZURh",
                  "eRIUChBTQ0hFRFVMRV9EQVlfTU9OEAASFQoRU0NIRURVTEVfREFZX1RVRVMQ",
                  "ARIUChBTQ0hFRFVMRV9EQVlfV0VEEAISFQoRU0NIRURVTEVfREFZX1RIVVIQ",
                  "AxIUChBTQ0hFRFVMRV9EQVlfRlJJEAQSFAoQU0NIRURVTEVfREFZX1NBVBAF",
                  "EhQKEFNDSEVEVUxFX0RBWV9TVU4QBirTAgoLSG9saWRheVR5cGUSEgoOSE9M",
                  "SURBWV9UWVBFXzAQABISCg5IT0xJREFZX1RZUEVfMRABEhIKDkhPTElEQVlf",
                  "VFlQRV8yEAISEgoOSE9MSURBWV9UWVBFXzMQAxISCg5IT0xJREFZX1RZUEVf",
                  "NBAEEhIKDkhPTElEQVlfVFlQRV81EAUSEgoOSE9MSURBWV9UWVBFXzYQBhIS",
                  "Cg5IT0xJREFZX1RZUEVfNxAHEhIKDkhPTElEQVlfVFlQRV84EAgSEgoOSE9M",
                  "SURBWV9UWVBFXzkQCRITCg9IT0xJREFZX1RZUEVfMTAQChITCg9IT0xJREFZ",
                  "X1RZUEVfMTEQCxITCg9IT0xJREFZX1RZUEVfMTIQDBITCg9IT0xJREFZX1RZ",
                  "UEVfMTMQDRITCg9IT0xJREFZX1RZUEVfMTQQDhITCg9IT0xJREFZX1RZUEVf",
                  "MTUQDypaCglTcGFjZVR5cGUSGgoWU1BBQ0VfVFlQRV9VTlNQRUNJRklFRBAA",
                  "EhwKGFNQQUNFX1RZUEVfQUNUSVZFX0RFVklDRRAFEhMKD1NQQUNFX1RZUEVf",
                  "QVJFQRAGQlIKImNvbS5iZXN0YWNjZXNzLnN3aXRjaHRlY2gucHJvdG9idWaq",
                  "Aitjb20uYmVzdGFjY2Vzcy5zd2l0Y2h0ZWNoLnByb3RvYnVmLmNvbXBpbGVk",
                  "YgZwcm90bzM="));
          // The empty array means the encoded file declares no imports, so every message or enum
          // it refers to must be declared in these same bytes. Next come the seven enum CLR types
          // in declaration order, then null for file-level extensions, then one
          // GeneratedClrTypeInfo per message, also in declaration order. Each entry holds the
          // message class, its static Parser, property names in field declaration order, then
          // oneof names. The trailing nulls mean no extensions, nested enums or nested messages.
          // The library finds members by these names through reflection, so renaming a property
          // such as KeyData.KeyHolderId without updating this list fails type initialization.
          descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
              new pbr::FileDescriptor[] { },
              new pbr::GeneratedClrTypeInfo(new[] {typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessMode), typeof(global::com.pelderix.switchtech.protobuf.compiled.DefaultAccessSetting), typeof(global::com.pelderix.switchtech.protobuf.compiled.PolicyType), typeof(global::com.pelderix.switchtech.protobuf.compiled.PrivilegeType), typeof(global::com.pelderix.switchtech.protobuf.compiled.ScheduleDay), typeof(global::com.pelderix.switchtech.protobuf.compiled.HolidayType), typeof(global::com.pelderix.switchtech.protobuf.compiled.SpaceType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.BigIntegerData), global::com.pelderix.switchtech.protobuf.compiled.BigIntegerData.Parser, new[]{ "Bytes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.DateTimeData), global::com.pelderix.switchtech.protobuf.compiled.DateTimeData.Parser, new[]{ "Millis" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.SqlDateData), global::com.pelderix.switchtech.protobuf.compiled.SqlDateData.Parser, new[]{ "Year", "Month", "Day" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.SqlTimeData), global::com.pelderix.switchtech.protobuf.compiled.SqlTimeData.Parser, new[]{ "Hour", "Minute", "Second" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyData), global::com.pelderix.switchtech.protobuf.compiled.KeyData.Parser, new[]{ "Id", "Name", "Enabled", "Effective", "Expires", "KeyHolderId", "KeyTemplateId", "KeyIdentifiers", "AccessModifiers", "Privileges" }, new[]{ "Enabled", "Effective", "Expires", "KeyHolderId", "KeyTemplateId", "AccessModifiers" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyHolder), global::com.pelderix.switchtech.protobuf.compiled.KeyHolder.Parser, new[]{ "Id", "Enabled", "Effective", "Expires", "AccessModifiers", "Privileges", "KeyDataIds" }, new[]{ "Enabled", "Effective", "Expires", "AccessModifiers" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Privilege), global::com.pelderix.switchtech.protobuf.compiled.Privilege.Parser, new[]{ "Id", "Name", "Effective", "Expires", "Type", "AccessPrivilege", "RolePrivilege" }, new[]{ "Extension", "Effective", "Expires" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Schedule), global::com.pelderix.switchtech.protobuf.compiled.Schedule.Parser, new[]{ "Id", "Name", "Elements" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Space), global::com.pelderix.switchtech.protobuf.compiled.Space.Parser, new[]{ "Id", "Name", "Type", "Policies", "ActiveDevice" }, new[]{ "Extension" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Holiday), global::com.pelderix.switchtech.protobuf.compiled.Holiday.Parser, new[]{ "Id", "Name", "HolidayTypes", "Date", "Start", "Stop", "DaysRepeat", "YearsRepeat" }, new[]{ "Start", "Stop", "DaysRepeat", "YearsRepeat" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyIdentifiers), global::com.pelderix.switchtech.protobuf.compiled.KeyIdentifiers.Parser, new[]{ "KeyNumber", "FacilityCode", "IssueCode", "Pin" }, new[]{ "FacilityCode", "IssueCode", "Pin" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessModifiers), global::com.pelderix.switchtech.protobuf.compiled.AccessModifiers.Parser, new[]{ "ExtendedTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyPrivilege), global::com.pelderix.switchtech.protobuf.compiled.KeyPrivilege.Parser, new[]{ "PrivilegeId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.KeyHolderPrivileges), global::com.pelderix.switchtech.protobuf.compiled.KeyHolderPrivileges.Parser, new[]{ "PrivilegeId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessPrivilege), global::com.pelderix.switchtech.protobuf.compiled.AccessPrivilege.Parser, new[]{ "Elements" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessPrivilegeElement), global::com.pelderix.switchtech.protobuf.compiled.AccessPrivilegeElement.Parser, new[]{ "ActiveDeviceId", "AreaId", "ScheduleRestriction" }, new[]{ "ActiveDeviceId", "AreaId", "ScheduleRestriction" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ScheduleRestriction), global::com.pelderix.switchtech.protobuf.compiled.ScheduleRestriction.Parser, new[]{ "ScheduleId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.RolePrivilege), global::com.pelderix.switchtech.protobuf.compiled.RolePrivilege.Parser, new[]{ "Elements" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.RolePrivilegeElement), global::com.pelderix.switchtech.protobuf.compiled.RolePrivilegeElement.Parser, new[]{ "PrivilegeId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ScheduleElement), global::com.pelderix.switchtech.protobuf.compiled.ScheduleElement.Parser, new[]{ "Days", "HolidayTypes", "Start", "Stop" }, new[]{ "Start", "Stop" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ActiveDevice), global::com.pelderix.switchtech.protobuf.compiled.ActiveDevice.Parser, new[]{ "Config", "AreaId" }, new[]{ "AreaId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceConfig), global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceConfig.Parser, new[]{ "AccessSettings", "OperateTime", "ExtendedOperateTime" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceAccessSettings), global::com.pelderix.switchtech.protobuf.compiled.ActiveDeviceAccessSettings.Parser, new[]{ "DefaultAccessSetting", "RequirePin" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.Policy), global::com.pelderix.switchtech.protobuf.compiled.Policy.Parser, new[]{ "Type", "AccessModeSchedulePolicy" }, new[]{ "Extension" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::com.pelderix.switchtech.protobuf.compiled.AccessModeSchedulePolicy), global::com.pelderix.switchtech.protobuf.compiled.AccessModeSchedulePolicy.Parser, new[]{ "AccessMode", "ScheduleId" }, null, null, null, null)
          }));
      }
      #endregion
  }
}

#endregion Designer generated code
