#!/usr/bin/env bash
# The start: builds the app, starts the web API replacement (stubs/ApiServer) on 127.0.0.1,
# points the app at it (APP_API_URL) and runs the Android host; the server stops when the host quits.
# Usage: bash stubs/start.sh [push-url]   (commands are read from standard input)
set -e
cd "$(dirname "$0")/.."
dotnet build App22019.sln -v q -nologo > /tmp/app22019-build.log || { cat /tmp/app22019-build.log; exit 1; }
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])')
dotnet stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll --urls "http://127.0.0.1:$port" > /tmp/app22019-api.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do curl -s -o /dev/null "http://127.0.0.1:$port/" && break; sleep 0.2; done
export APP_API_URL="http://127.0.0.1:$port/"
dotnet stubs/AndroidHost/bin/Debug/net10.0/AndroidHost.dll "$@"
