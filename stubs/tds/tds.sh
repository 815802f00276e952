#!/usr/bin/env bash
# The SQL Server stand-in: start | stop.
# start (python3-pymysql installed by scripts/install.sh): starts its MariaDB on 127.0.0.1:3307 (data in /tmp/backend-mssql, apart
# from the MySQL store) and the TDS server stubs/tds/tds.py on 127.0.0.1:1433, which loads db/sqlserver/*.sql; waits
# until it accepts. stop: ends both.
set -e
cd "$(dirname "$0")/../.."
run=/tmp/backend-tds
stop_server() {
  pid=$(cat $run/tds.pid 2>/dev/null || true)
  if [ -n "$pid" ] && grep -qs tds.py /proc/$pid/cmdline; then
    kill "$pid"
    for i in $(seq 1 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.25; done
  fi
  rm -f $run/tds.pid
}
case "$1" in
  start)
    bash scripts/mariadb.sh start 3307 /tmp/backend-mssql --sql-mode=MSSQL,NO_BACKSLASH_ESCAPES,PAD_CHAR_TO_FULL_LENGTH
    mkdir -p $run
    stop_server
    /usr/bin/python3 stubs/tds/tds.py db/sqlserver > $run/tds.log 2>&1 &
    echo $! > $run/tds.pid
    for i in $(seq 1 120); do
      grep -q '^listening' $run/tds.log && exit 0
      kill -0 "$(cat $run/tds.pid)" 2>/dev/null || break
      sleep 0.25
    done
    echo "the SQL Server stand-in did not start:" >&2; cat $run/tds.log >&2; exit 1
    ;;
  stop)
    stop_server
    bash scripts/mariadb.sh stop /tmp/backend-mssql
    ;;
  *) echo "usage: $0 start|stop"; exit 2 ;;
esac
