#!/usr/bin/env bash
# Builds and starts one example: bash examples/run.sh 001 (or 002, 003).
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
[ "$1" = 001 ] && bash scripts/start-mariadb.sh
dotnet build -v q -nologo examples/Example$1/Example$1.csproj >/dev/null
mono examples/Example$1/bin/Debug/net48/Example$1.exe
