#!/usr/bin/env bash
# Starts (start) or stops (stop) the servers and stand-ins the app and the tests talk to, all on 127.0.0.1.
set -e
cd "$(dirname "$0")/.."
case "$1" in
  start)
    mkdir -p /tmp/backend-files/atas /tmp/backend-files/documentos /tmp/backend-files/certificados /tmp/backend-files/appimgs
    ;;
  stop)
    ;;
  *) echo "usage: $0 start|stop"; exit 2 ;;
esac
