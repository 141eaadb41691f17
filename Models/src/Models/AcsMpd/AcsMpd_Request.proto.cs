/*
 * Defines the DoorType protobuf enum. An unset DoorType field reads as Unassigned (0), and
 * OriginalName gives the schema spelling that reflection uses.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Models.AcsMpd {

  public enum DoorType {
    [pbr::OriginalName("Unassigned")] Unassigned = 0,
    [pbr::OriginalName("Online")] Online = 1,
    [pbr::OriginalName("Offline")] Offline = 2,
  }

}
#endregion Designer generated code
