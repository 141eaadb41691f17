using pbr = global::Google.Protobuf.Reflection;

namespace com.pelderix.switchtech.protobuf.compiled {

  /// <summary>Represents the type of key</summary>
  public enum KeyType {
    /// <summary>
    /// Phone keys use mobile_pki and Fob keys use fob_pki, so this value decides which applies.
    /// </summary>
    [pbr::OriginalName("KEY_TYPE_UNSPECIFIED")] Unspecified = 0,
    /// <summary>A phone app key, using mobile_pki</summary>
    [pbr::OriginalName("KEY_TYPE_PHONE")] Phone = 1,
    /// <summary>A physical fob, using fob_pki</summary>
    [pbr::OriginalName("KEY_TYPE_FOB")] Fob = 2,
  }

}
