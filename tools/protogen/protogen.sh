#!/usr/bin/env bash
# Regenerates the protobuf message classes (Generated/ folders) with protoc.
#
# Sources: the FileDescriptorProtos embedded in the *Reflection.cs files of Models and com.pelderix.switchtech.protobuf.compiled,
# and the hand-written .proto files in Models/proto, com.pelderix.switchtech.protobuf.compiled/proto and
# Sytaro.Firmware.Common.Models/proto (protos
# that no file embeds). Each proto is run on its own (names clash across files in the shared
# proto package). The descriptors name their maker where the code has its own names (the
# switchtech csharp_namespace, a few field and enum value names), so patch_descriptor.py sets
# the code's names before generating. Classes the tree already holds, *Reflection holders
# included, are left out of the output (split_generated.py).
#
# Needs protoc (Debian: protobuf-compiler, with libprotobuf-dev for descriptor.proto) and python3.
# usage: tools/protogen/protogen.sh   (from anywhere; writes into the project folders)
set -euo pipefail

here="$(cd "$(dirname "$0")" && pwd)"
root="$(cd "$here/../.." && pwd)"
work="$(mktemp -d)"
trap 'rm -rf "$work"' EXIT
inc="${PROTOBUF_INCLUDE:-/usr/include}"

models="$root/Models"
switchtech="$root/com.pelderix.switchtech.protobuf.compiled"
firmware="$root/Sytaro.Firmware.Common.Models"

# 1. descriptors: embedded ones, given the names the code uses, then the hand-written protos
extract() {  # Reflection.cs, name, name the code uses for the descriptor's maker
  python3 "$here/extract_descriptor.py" "$1" "$work/$2.raw.pb"
  protoc -I"$inc" --decode=google.protobuf.FileDescriptorProto google/protobuf/descriptor.proto \
    < "$work/$2.raw.pb" \
    | python3 "$here/patch_descriptor.py" "$3" \
    | protoc -I"$inc" --encode=google.protobuf.FileDescriptorProto google/protobuf/descriptor.proto \
      2> >(grep -v 'deprecated field' >&2) > "$work/$2.pb"
}
extract "$models/src/Models/AcsController/AcsControllerReflection.cs" AcsController sytaro
extract "$models/src/Models/AcsMpd/AcsMpdReflection.cs" AcsMpd sytaro
extract "$models/src/Models/OfflineLock/OfflineLockReflection.cs" OfflineLock sytaro
extract "$models/src/Models/Card/CardReflection.cs" Card sytaro
extract "$models/src/Models/Shared/AuditEventReflection.cs" AuditEvent sytaro
extract "$switchtech/src/SwitchtechReflection.cs" switchtech pelderix
extract "$switchtech/src/SwitchtechDataReflection.cs" switchtech_data pelderix
extract "$switchtech/src/SwitchtechApiReflection.cs" switchtech_api pelderix
python3 "$here/make_set.py" "$work/switchtech_base.set.pb" "$work/switchtech.pb"
protoc -I"$switchtech/proto" --descriptor_set_in="$work/switchtech_base.set.pb" \
  -o "$work/switchtech_hand.set.pb" switchtech_data_passive.proto switchtech_event.proto
protoc -I"$firmware/proto" -o "$work/firmware.set.pb" Firmware.proto

protoc -I"$models/proto" -o "$work/CommandStatus.set.pb" CommandStatus.proto
protoc -I"$models/proto" -o "$work/Key.set.pb" Key.proto
protoc -I"$models/proto" -o "$work/DateTime.set.pb" DateTime.proto

# 2. one protoc run per proto file, with a descriptor set of that file and its imports only
#    (names clash across files), then one C# file per type not yet in the tree
gen() {  # "descriptor files", proto, out dir, tree dirs...
  local pbs="$1" proto="$2" out="$3"; shift 3
  rm -rf "$work/cs" && mkdir -p "$work/cs"
  python3 "$here/make_set.py" "$work/in.set.pb" $pbs
  protoc --descriptor_set_in="$work/in.set.pb" --csharp_out="$work/cs" "$proto"
  python3 "$here/split_generated.py" "$work"/cs/*.cs "$out" "$@"
}
w="$work"
rm -rf "$models"/src/Models/*/Generated "$models"/src/Models/*/Generated "$switchtech/src/Generated" "$firmware/src/Generated"
shared="$models/src/Models/Shared/Generated"
gen "$w/CommandStatus.set.pb" CommandStatus.proto "$shared" "$models/src" "$models/src"
gen "$w/Key.set.pb" Key.proto "$shared" "$models/src" "$models/src"
gen "$w/DateTime.set.pb" DateTime.proto "$shared" "$models/src" "$models/src"
gen "$w/CommandStatus.set.pb $w/Key.set.pb $w/AcsController.pb" AcsController.proto \
  "$models/src/Models/AcsController/Generated" "$models/src"
gen "$w/DateTime.set.pb $w/AuditEvent.pb $w/OfflineLock.pb $w/CommandStatus.set.pb $w/Key.set.pb $w/AcsMpd.pb" AcsMpd.proto \
  "$models/src/Models/AcsMpd/Generated" "$models/src"
gen "$w/DateTime.set.pb $w/AuditEvent.pb $w/OfflineLock.pb" OfflineLock.proto \
  "$models/src/Models/OfflineLock/Generated" "$models/src"
gen "$w/DateTime.set.pb $w/AuditEvent.pb $w/Card.pb" Card.proto "$models/src/Models/Card/Generated" "$models/src"
gen "$w/DateTime.set.pb $w/AuditEvent.pb" AuditEvent.proto "$models/src/Models/Shared/Generated" "$models/src" "$models/src"
sw="$w/switchtech.pb $w/switchtech_data.pb $w/switchtech_hand.set.pb $w/switchtech_api.pb"
for f in switchtech switchtech_data switchtech_api switchtech_data_passive switchtech_event; do
  gen "$sw" "$f.proto" "$switchtech/src/Generated" "$switchtech/src"
done
gen "$w/firmware.set.pb" Firmware.proto "$firmware/src/Generated" "$firmware/src"
