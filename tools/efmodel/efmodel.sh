#!/usr/bin/env bash
# Makes 024's model snapshot (src/ModelSnapshot.resx) again from CommonModelContext's model, the way
# Entity Framework's scaffolder stores one (EDMX, gzip, base64), and with a name also scaffolds a
# migration for what changed since the last migration:
#   tools/efmodel/efmodel.sh                  snapshot only
#   tools/efmodel/efmodel.sh AddSomething     snapshot + src/AddSomething.cs and .Designer.cs
# With a name, the migrations must first be applied as they were committed, so src/ModelSnapshot.resx
# is first taken back to its committed text (git HEAD); the new migration must then be added to
# MigrationClass in 024's project file, which embeds the snapshot under its resource name. Needs
# PostgreSQL (tools/postgres.sh), mono (mcs) and the SDK; uses the scratch database sytaro_efmodel.
set -euo pipefail

ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
PART="$ROOT/Sytaro.Data.Migrations"
WORK="$(mktemp -d)"
trap 'rm -rf "$WORK"' EXIT

if [ $# -gt 0 ]; then
    git -C "$ROOT" show HEAD:Sytaro.Data.Migrations/src/ModelSnapshot.resx > "$PART/src/ModelSnapshot.resx"
fi
dotnet build "$PART/Sytaro.Data.Migrations.csproj" -nologo -v q
cp "$PART"/bin/Debug/*.dll "$WORK"/
cp "$ROOT/tools/efmodel/EfModel.exe.config" "$WORK"/
mcs -nologo -out:"$WORK/EfModel.exe" -r:"$WORK/EntityFramework.dll" -r:"$WORK/Sytaro.Data.Migrations.dll" \
    -r:"$WORK/Sytaro.Communication.Logging.dll" -r:System.Data.dll "$ROOT/tools/efmodel/EfModel.cs"

PGPASSWORD=sytaro psql -h 127.0.0.1 -U sytaro -d postgres -qc 'DROP DATABASE IF EXISTS sytaro_efmodel WITH (FORCE)'
PGPASSWORD=sytaro psql -h 127.0.0.1 -U sytaro -d postgres -qc 'CREATE DATABASE sytaro_efmodel'

# Two runs: the first applies the migrations (and stops at a changed model), the second finds
# nothing pending and scaffolds from the last applied snapshot to the model.
export MONO_IOMAP=all
mono "$WORK/EfModel.exe" migrate
mono "$WORK/EfModel.exe" scaffold "$PART/src" "$@"
