#!/usr/bin/env bash
# Installs what the build, the servers, the stand-ins and the start need, when missing (Debian).
set -e
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
[ -x /usr/sbin/nginx ] || need+=(nginx-light)
command -v mariadb-install-db >/dev/null || need+=(mariadb-server)
/usr/bin/python3 -c 'import pymysql' 2>/dev/null || need+=(python3-pymysql)
/usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
