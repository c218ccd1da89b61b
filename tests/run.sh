#!/usr/bin/env bash
# Builds everything and runs all the tests: starts the local MariaDB that the Data tests use
# (port 3307, data under /tmp/backend-mariadb), then runs the tests under Xvfb for the Windows
# Forms dialogs, with MONO_IOMAP=all for the naming context's backslash paths.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
DB=/tmp/backend-mariadb
if ! mariadb --socket=$DB/data.sock -uroot -e 'select 1' >/dev/null 2>&1; then
  mkdir -p $DB && chown mysql:mysql $DB
  [ -d $DB/data/mysql ] || mariadb-install-db --user=mysql --datadir=$DB/data >/dev/null
  (mariadbd --user=mysql --datadir=$DB/data --socket=$DB/data.sock --port=3307 --bind-address=127.0.0.1 >$DB/log 2>&1 &)
  for i in $(seq 1 60); do
    mariadb --socket=$DB/data.sock -uroot -e 'select 1' >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb --socket=$DB/data.sock -uroot -e "CREATE DATABASE IF NOT EXISTS backend_test;
  CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
  GRANT ALL ON backend_test.* TO 'backend'@'127.0.0.1';"
xvfb-run -a dotnet test tests/Tests.csproj "$@"
