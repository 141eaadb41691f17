#!/usr/bin/env bash
# Brings up the database the server and the tests use: installs PostgreSQL 15 from Debian when it is
# missing, starts it on 127.0.0.1:5432 (no systemd needed; it runs as root in a container) and
# creates the role and databases that the connection strings name:
#   role sytaro (password sytaro), database sytaro (the server) and sytaro_test (tests/Data.Tests).
# Running it again changes nothing that is already there.
set -euo pipefail

PG_VERSION=15
PG_CLUSTER=main
PG_PORT=5432
PG_BIN=/usr/lib/postgresql/$PG_VERSION/bin
DB_ROLE=sytaro
DB_PASSWORD=sytaro
DATABASES=(sytaro sytaro_test)

if [ ! -x "$PG_BIN/postgres" ] || ! command -v pg_ctlcluster >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq
    apt-get install -y -qq "postgresql-$PG_VERSION" postgresql-client-common postgresql-common >/dev/null
fi

if ! pg_lsclusters -h | awk '{print $1"/"$2}' | grep -qx "$PG_VERSION/$PG_CLUSTER"; then
    pg_createcluster --port "$PG_PORT" "$PG_VERSION" "$PG_CLUSTER" >/dev/null
fi

# The socket folder lives on a tmpfs that a fresh container does not have.
install -d -o postgres -g postgres -m 2775 /var/run/postgresql

if ! pg_isready -q -h 127.0.0.1 -p "$PG_PORT"; then
    pg_ctlcluster "$PG_VERSION" "$PG_CLUSTER" start -- -o "-c listen_addresses=127.0.0.1 -c port=$PG_PORT"
    for _ in $(seq 1 30); do
        pg_isready -q -h 127.0.0.1 -p "$PG_PORT" && break
        sleep 1
    done
    pg_isready -h 127.0.0.1 -p "$PG_PORT"
fi

as_postgres() {
    runuser -u postgres -- psql -p "$PG_PORT" -v ON_ERROR_STOP=1 -tAq "$@"
}

if [ -z "$(as_postgres -c "SELECT 1 FROM pg_roles WHERE rolname = '$DB_ROLE'")" ]; then
    as_postgres -c "CREATE ROLE $DB_ROLE LOGIN CREATEDB PASSWORD '$DB_PASSWORD'"
fi

for db in "${DATABASES[@]}"; do
    if [ -z "$(as_postgres -c "SELECT 1 FROM pg_database WHERE datname = '$db'")" ]; then
        as_postgres -c "CREATE DATABASE $db OWNER $DB_ROLE ENCODING 'UTF8' TEMPLATE template0"
    fi
done

echo "PostgreSQL $PG_VERSION is up on 127.0.0.1:$PG_PORT (role $DB_ROLE, databases ${DATABASES[*]})"
