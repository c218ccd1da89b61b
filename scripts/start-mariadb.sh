#!/usr/bin/env bash
# Starts the local MariaDB that the Data tests and the 001 example use (port 3307, data under
# /tmp/backend-mariadb), unless it already answers, and creates their database and user.
set -euo pipefail
DB=/tmp/backend-mariadb
if ! mariadb --socket=$DB/data.sock -uroot -e 'select 1' >/dev/null 2>&1; then
  mkdir -p $DB && chown mysql:mysql $DB
  [ -d $DB/data/mysql ] || mariadb-install-db --user=mysql --datadir=$DB/data >/dev/null 2>&1
  (mariadbd --user=mysql --datadir=$DB/data --socket=$DB/data.sock --port=3307 --bind-address=127.0.0.1 >$DB/log 2>&1 &)
  for i in $(seq 1 60); do
    mariadb --socket=$DB/data.sock -uroot -e 'select 1' >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb --socket=$DB/data.sock -uroot -e "CREATE DATABASE IF NOT EXISTS backend_test;
  CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
  GRANT ALL ON backend_test.* TO 'backend'@'127.0.0.1';"
