#!/usr/bin/env bash
# Serves the example site on http://127.0.0.1:$PORT/ (default 8080): builds the web library, copies its
# assemblies into example/bin, starts fastcgi-mono-server4 and nginx bound to 127.0.0.1, and stops both on exit.
# Needs Debian's mono-complete, mono-fastcgi-server4 and nginx-light. SKIP_BUILD=1 uses the last build.
set -euo pipefail
SITE="$(cd "$(dirname "$0")" && pwd)"
ROOT="$(dirname "$SITE")"
PORT="${PORT:-8080}"
FASTCGI_PORT="${FASTCGI_PORT:-$((PORT + 1))}"
PROJECT="$ROOT/CommerceServerContrib.Web/CommerceServerContrib.Web.csproj"
OUT="$ROOT/CommerceServerContrib.Web/bin/Debug/net48"
export MONO_IOMAP=all MONO_URI_DOTNETRELATIVEORABSOLUTE=true

if [ "${SKIP_BUILD:-}" != "1" ]; then
  dotnet build "$PROJECT" -nologo -v q -clp:ErrorsOnly
fi
mkdir -p "$SITE/bin"
cp "$OUT"/*.dll "$SITE/bin/"

RUN="$(mktemp -d)"
cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi;
  scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    index Default.aspx;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF

PIDS=()
stop() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
  wait 2>/dev/null || true
  rm -rf "$RUN"
}
trap stop EXIT
trap 'exit 0' INT TERM

fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" /printlog=false &
PIDS+=($!)
nginx -c "$RUN/nginx.conf" -p "$RUN" &
PIDS+=($!)
echo "Example site: http://127.0.0.1:$PORT/ (Ctrl+C stops it)"
wait -n
