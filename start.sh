#!/usr/bin/env bash
# Builds and starts the site on http://127.0.0.1:8080: the SQL Server stand-in (127.0.0.1:14330,
# database run/site.db made from db/schema.sql), the remote pages stand-in (127.0.0.1:8090, pages
# saved in run/remote/<host>/<path>), fastcgi-mono-server4 (127.0.0.1:9000) and nginx.
# The services run in the background; "./start.sh stop" ends them.
set -e
cd "$(dirname "$0")"
mkdir -p run
stop() {
    for p in run/*.pid; do [ -f "$p" ] && { kill "$(cat "$p")" 2>/dev/null || true; }; rm -f "$p"; done
    return 0
}
if [ "$1" = stop ]; then stop; exit 0; fi
stop
wait_port() { for _ in $(seq 1 120); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0; sleep 1; done; echo "port $1 did not open" >&2; exit 1; }
dotnet build -nologo -v q BackEnd.csproj
dotnet build -nologo -v q stubs/SqlServer
dotnet build -nologo -v q stubs/RemotePages
mkdir -p run/remote
dotnet stubs/RemotePages/bin/Debug/net10.0/RemotePages.dll 8090 run/remote > run/remotepages.log 2>&1 &
echo $! > run/remotepages.pid
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 run/site.db db/schema.sql > run/sqlserver.log 2>&1 &
echo $! > run/sqlserver.pid
wait_port 14330
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
echo $! > run/fastcgi.pid
nginx -p "$PWD/" -c conf/nginx.conf > run/nginx.log 2>&1 &
echo $! > run/nginx.pid
wait_port 9000
wait_port 8090
wait_port 8080
echo "site on http://127.0.0.1:8080/"
