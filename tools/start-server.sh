#!/usr/bin/env bash
# Starts the server (part 008) in console mode under Mono, from one command:
#   bash tools/start-server.sh
# Installs Mono when it is missing (and xdg-utils, through which the I key hands the identity server's
# address to a browser), brings up PostgreSQL (tools/postgres.sh), builds the program and runs it with
# its settings Sytaro.ServiceHost.Console/app.config (bin/Debug/Sytaro.ServiceHost.Console.exe.config).
# Keys: B database backup, A Active Directory sync, S timed Active Directory sync, T thread count,
# I identity server in the browser, P pause 10 s, X stop and quit. Further arguments go to the program.
set -euo pipefail
cd "$(dirname "$0")/.."

need=()
command -v mono >/dev/null 2>&1 || need+=(mono-complete)
command -v xdg-open >/dev/null 2>&1 || need+=(xdg-utils)
if [ ${#need[@]} -gt 0 ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq "${need[@]}" >/dev/null
fi

bash tools/postgres.sh

dotnet build Sytaro.ServiceHost.Console/Sytaro.ServiceHost.Console.csproj -nologo -v quiet

# Paths built with backslashes (settings files) need Mono's path mapping.
export MONO_IOMAP=all
cd Sytaro.ServiceHost.Console/bin/Debug
# Console mode: Mono reports no interactive session, so the program is told with --console.
exec mono Sytaro.ServiceHost.Console.exe --console "$@"
