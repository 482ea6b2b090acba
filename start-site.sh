#!/usr/bin/env bash
# Builds the product and starts the example site (site/) on 127.0.0.1; prints its URL.
# Usage: ./start-site.sh [port]   (default 8080)
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build host/OlapHost.csproj -nologo -v q -clp:ErrorsOnly
exec mono host/bin/Debug/net48/OlapHost.exe "${1:-8080}" "$PWD/site"
