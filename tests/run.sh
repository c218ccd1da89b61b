#!/usr/bin/env bash
# Builds everything and runs all the tests: starts the local MariaDB that the Data tests use, then
# runs the tests under Xvfb for the Windows Forms dialogs, with MONO_IOMAP=all for the naming
# context's backslash paths.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/start-mariadb.sh
xvfb-run -a dotnet test tests/Tests.csproj "$@"
