#!/bin/bash
# Builds the site, makes its databases when missing and serves it on http://127.0.0.1:$PORT until stopped.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
SITE=$(realpath "${SITE:-src}")
FCGI=$((PORT + 1000))
dotnet build src/Web.csproj -nologo -v q
mkdir -p "$SITE/App_Data"
[ -f "$SITE/App_Data/MF.db" ] || cat db/MF.sql stubs/sample.sql | sqlite3 "$SITE/App_Data/MF.db"
[ -f "$SITE/App_Data/OM.db" ] || sqlite3 "$SITE/App_Data/OM.db" < stubs/OM.sql
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FCGI;
        }
    }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$RUN"' EXIT
trap exit INT TERM
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI &
nginx -p "$RUN" -e "$RUN/error.log" -c "$RUN/nginx.conf" &
echo "Serving on http://127.0.0.1:$PORT"
wait
