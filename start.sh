#!/usr/bin/env bash
# The start: runs the game server stand-in on a free loopback port, runs the game (example/) with
# http_proxy pointed at it, passing standard input through, and stops the server at the end.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj -nologo -v q >&2
dotnet build stubs/server/Server.csproj -nologo -v q >&2
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/server/bin/Debug/net10.0/GameServer.dll "$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.1
done
http_proxy="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
