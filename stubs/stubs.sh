#!/usr/bin/env bash
# Starts (start) or stops (stop) the stand-ins of stubs/ on 127.0.0.1, with Debian's python3:
#   smtp/smtp.py     mail server on 587 (AUTH with the logins of 003_REST/Web.config), messages kept in /tmp/backend-mail
#   viacep/viacep.py ViaCEP on 8091
#   auth/auth.py     the token service (api/auth/build) on 8092
# Pids and logs go to /tmp/backend-stubs.
set -e
cd "$(dirname "$0")/.."
run=/tmp/backend-stubs
stubs=("smtp 587 stubs/smtp/smtp.py 003_REST/Web.config /tmp/backend-mail 587"
       "viacep 8091 stubs/viacep/viacep.py 8091"
       "auth 8092 stubs/auth/auth.py 8092")
case "$1" in
  start)
    mkdir -p $run /tmp/backend-mail
    for s in "${stubs[@]}"; do
      set -- $s; name=$1; port=$2; shift 2
      if [ -f $run/$name.pid ] && kill -0 "$(cat $run/$name.pid)" 2>/dev/null; then continue; fi
      /usr/bin/python3 "$@" >$run/$name.log 2>&1 &
      echo $! >$run/$name.pid
      for i in $(seq 1 50); do
        (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break
        kill -0 "$(cat $run/$name.pid)" 2>/dev/null || { cat $run/$name.log; echo "stand-in $name did not start"; exit 1; }
        sleep 0.1
      done
    done
    ;;
  stop)
    for s in "${stubs[@]}"; do
      set -- $s; name=$1
      if [ -f $run/$name.pid ]; then kill "$(cat $run/$name.pid)" 2>/dev/null || true; rm -f $run/$name.pid; fi
    done
    ;;
  *) echo "usage: $0 start|stop"; exit 2 ;;
esac
