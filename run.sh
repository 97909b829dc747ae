#!/usr/bin/env bash
# ./run.sh test   builds, starts the service stand-in and the example site, runs the tests, stops them.
# ./run.sh start  builds and starts them until Ctrl+C; open http://127.0.0.1:$SITE_PORT/Default.aspx
# The service's port and stats key are read from example/web.config; SITE_PORT defaults to 8080.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/run
SITE_PORT=${SITE_PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
SERVICE_URL=$(grep -o 'serviceUrl="[^"]*' example/web.config | head -1 | cut -d'"' -f2)
SERVICE_PORT=$(echo "$SERVICE_URL" | grep -o '[0-9]*/*$' | tr -d /)
STATS_KEY=$(grep -o 'statsKey="[^"]*' example/web.config | cut -d'"' -f2)

build() {
    dotnet build Jalrelix.sln -nologo -v q
    (cd stubs/service && npm ci --silent --no-audit --no-fund)
}

wait_for() {
    for _ in $(seq 1 120); do
        curl -s -o /dev/null "$1" && return 0
        sleep 1
    done
    echo "no answer from $1" >&2
    return 1
}

stop() {
    for name in nginx fastcgi service; do
        [ -f "$RUN/$name.pid" ] && kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
        rm -f "$RUN/$name.pid"
    done
}

start() {
    mkdir -p "$RUN"
    SERVICE_PORT=$SERVICE_PORT STATS_KEY=$STATS_KEY node stubs/service/server.js > "$RUN/service.log" 2>&1 &
    echo $! > "$RUN/service.pid"
    wait_for "$SERVICE_URL"
    # Loads the sample documents into the index that web.config names.
    node -e '
        const [url, index, file] = process.argv.slice(1);
        Promise.all(require(file).map(d => fetch(url + index + "/" + d.type + "/" + d.id, { method: "PUT", body: JSON.stringify(d.source) })))
            .then(rs => rs.forEach(r => { if (!r.ok) process.exit(1); }));
    ' "$SERVICE_URL" "$(grep -o 'defaultIndex="[^"]*' example/web.config | cut -d'"' -f2)" "$ROOT/example/documents.json"
    mono /usr/lib/mono/4.5/fastcgi-mono-server4.exe /applications=/:"$ROOT/example" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    mkdir -p "$RUN/nginx"
    cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/nginx; proxy_temp_path $RUN/nginx; fastcgi_temp_path $RUN/nginx;
    uwsgi_temp_path $RUN/nginx; scgi_temp_path $RUN/nginx;
    server {
        listen 127.0.0.1:$SITE_PORT;
        root $ROOT/example;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
    nginx -c "$RUN/nginx.conf" &
    echo $! > "$RUN/nginx.pid"
    wait_for "http://127.0.0.1:$SITE_PORT/Default.aspx"
}

case "${1:-}" in
    test)
        build
        trap stop EXIT
        start
        SITE_URL=http://127.0.0.1:$SITE_PORT SERVICE_URL=$SERVICE_URL dotnet test tests/Jalrelix.Tests.csproj -nologo
        ;;
    start)
        build
        trap stop EXIT
        start
        echo "Open http://127.0.0.1:$SITE_PORT/Default.aspx (users: admin/admin, visitor/visitor)"
        wait
        ;;
    *)
        echo "usage: $0 test|start" >&2
        exit 2
        ;;
esac
