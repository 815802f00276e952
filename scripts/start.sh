#!/usr/bin/env bash
# Builds the solution, starts the servers the app needs and serves 003_REST through
# nginx + fastcgi-mono-server4 on http://127.0.0.1:${PORT:-8080}/ until Ctrl-C, then stops them.
set -e
cd "$(dirname "$0")/.."
root=$(pwd)
bash scripts/install.sh
dotnet build Backend.sln -nologo -v q
bash scripts/servers.sh start
run=/tmp/backend-web
mkdir -p $run
port=${PORT:-8080}
cat > $run/nginx.conf <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log $run/nginx-access.log;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$port;
    location /files/ { alias /tmp/backend-files/; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
    root $root/003_REST;
  }
}
CONF
stop() {
  /usr/sbin/nginx -c $run/nginx.conf -s stop 2>/dev/null || true
  [ -n "$fcgi" ] && kill $fcgi 2>/dev/null || true
  bash scripts/servers.sh stop
}
trap stop EXIT
trap 'exit 0' INT TERM
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:$root/003_REST /socket=tcp:127.0.0.1:9000 /printlog=False > $run/fastcgi.log 2>&1 &
fcgi=$!
/usr/sbin/nginx -c $run/nginx.conf
echo "Serving 003_REST on http://127.0.0.1:$port/ (Ctrl-C stops)"
wait $fcgi
