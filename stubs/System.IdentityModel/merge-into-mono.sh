#!/bin/bash
# Build step of the stand-in for the WIF claims classes of the .NET Framework's System.IdentityModel
# (see System.IdentityModel.Stub.csproj): writes a System.IdentityModel.dll that is Mono's own
# System.IdentityModel plus the classes compiled from this folder.
#   merge-into-mono.sh <Mono's System.IdentityModel.dll> <compiled classes .dll> <output .dll> <work folder>
# Only the .namespace blocks of the compiled classes are taken (the compiler's embedded attribute
# types aside), so they may use no global helper types (<PrivateImplementationDetails>).
set -euo pipefail

mono_dll=$1
classes_dll=$2
out_dll=$3
work=$4

mkdir -p "$work" "$(dirname "$out_dll")"
monodis --output="$work/mono.il" "$mono_dll"
monodis --output="$work/classes.il" "$classes_dll"

# The class definitions, with references to System.IdentityModel made local to the merged assembly.
awk '/^\.namespace / { keep = $2 != "Microsoft.CodeAnalysis" && $2 != "System.Runtime.CompilerServices"; inside = 1 }
     inside && keep { print }
     inside && /^}$/ { inside = 0 }' "$work/classes.il" \
    | sed 's/\[System\.IdentityModel\]//g' > "$work/classes-merged.il"
grep -q '^\.namespace ' "$work/classes-merged.il"

ilasm /dll /quiet /output:"$work/System.IdentityModel.dll" "$work/mono.il" "$work/classes-merged.il"

# ilasm gives each run a new module version id and the current time as the PE time stamp: set the
# id from a hash of the merged IL and the time stamp to zero, so the same inputs give the same bytes.
old_mvid=$(monodis --module "$work/System.IdentityModel.dll" | sed -n 's/^1: .*{\(.*\)}.*$/\1/p')
new_mvid=$(cat "$work/mono.il" "$work/classes-merged.il" | sha256sum | cut -c1-32)
OLD_MVID=$old_mvid NEW_MVID=$new_mvid perl -0777 -pi -e '
    my @g = split /-/, $ENV{OLD_MVID};
    my $old = pack("V v v", map { hex } @g[0 .. 2]) . pack("H4 H12", @g[3, 4]);
    my $count = () = /\Q$old\E/g;
    die "module version id found $count times\n" unless $count == 1;
    s/\Q$old\E/pack("H32", $ENV{NEW_MVID})/e;
    substr($_, unpack("V", substr($_, 0x3c, 4)) + 8, 4) = pack("V", 0);
' "$work/System.IdentityModel.dll"

mv "$work/System.IdentityModel.dll" "$out_dll"
