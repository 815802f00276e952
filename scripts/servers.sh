#!/usr/bin/env bash
# Starts (start) or stops (stop) the servers and stand-ins the app and the tests talk to, all on 127.0.0.1.
set -e
cd "$(dirname "$0")/.."
case "$1" in
  start)
    mkdir -p /tmp/backend-files/atas /tmp/backend-files/documentos /tmp/backend-files/certificados /tmp/backend-files/appimgs
    # The MySQL store: MariaDB on 3306, one database per file of db/mysql (file name = database name).
    bash scripts/mariadb.sh start 3306 /tmp/backend-mysql
    for f in db/mysql/*.sql; do
      [ -e "$f" ] || continue
      db=$(basename "$f" .sql)
      mariadb --no-defaults -ubackend -pbackend -h127.0.0.1 -P3306 -e "CREATE DATABASE IF NOT EXISTS \`$db\`"
      mariadb --no-defaults -ubackend -pbackend -h127.0.0.1 -P3306 "$db" < "$f"
    done
    # The SQL Server stand-in: TDS on 1433 over its own MariaDB on 3307, loading db/sqlserver.
    bash stubs/tds/tds.sh start
    # Stand-ins: mail (587, messages in /tmp/backend-mail), ViaCEP (8091), token service (8092).
    bash stubs/stubs.sh start
    ;;
  stop)
    bash stubs/stubs.sh stop
    bash stubs/tds/tds.sh stop
    bash scripts/mariadb.sh stop /tmp/backend-mysql
    ;;
  *) echo "usage: $0 start|stop"; exit 2 ;;
esac
