#!/usr/bin/env bash
# Starts or stops one private MariaDB server on 127.0.0.1, with its own data dir.
#   scripts/mariadb.sh start PORT DATADIR [extra mysqld options...]
#   scripts/mariadb.sh stop DATADIR
# The server runs with lower_case_table_names=1 and grants user backend/backend everything.
set -e
cmd=$1
if [ "$cmd" = start ]; then
  port=$2; dir=$3; shift 3
  if [ -f "$dir/mysqld.pid" ] && kill -0 "$(cat "$dir/mysqld.pid")" 2>/dev/null; then exit 0; fi
  rm -rf "$dir"; mkdir -p "$dir"
  mariadb-install-db --no-defaults --user=root --datadir="$dir/data" --auth-root-authentication-method=normal \
    --lower-case-table-names=1 >"$dir/install.log" 2>&1
  mariadbd --no-defaults --user=root --datadir="$dir/data" --port="$port" --bind-address=127.0.0.1 \
    --socket="$dir/mysqld.sock" --pid-file="$dir/mysqld.pid" --lower-case-table-names=1 \
    --skip-log-bin --innodb-buffer-pool-size=64M --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
    "$@" >"$dir/mysqld.log" 2>&1 &
  for i in $(seq 1 60); do
    mariadb --no-defaults -uroot --socket="$dir/mysqld.sock" -e 'SELECT 1' >/dev/null 2>&1 && break
    sleep 0.5
  done
  mariadb --no-defaults -uroot --socket="$dir/mysqld.sock" -e \
    "CREATE USER IF NOT EXISTS 'backend'@'%' IDENTIFIED BY 'backend'; GRANT ALL ON *.* TO 'backend'@'%';
     CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend'; GRANT ALL ON *.* TO 'backend'@'localhost';"
elif [ "$cmd" = stop ]; then
  dir=$2
  if [ -f "$dir/mysqld.pid" ]; then
    pid=$(cat "$dir/mysqld.pid"); kill "$pid" 2>/dev/null || true
    for i in $(seq 1 40); do kill -0 "$pid" 2>/dev/null || break; sleep 0.25; done
  fi
else
  echo "usage: $0 start PORT DATADIR [options] | stop DATADIR"; exit 2
fi
