#!/usr/bin/env bash
# The start: builds the game, starts the server stand-in on 127.0.0.1 in the background and runs the
# player (the Unity player stand-in) in the foreground; typed commands on standard input (README).
# Arguments go to the player (--data DIR, --frames N). The save data lives in run/data by default.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo -clp:ErrorsOnly
out=bin/Debug/net10.0
dotnet "stubs/GameServer/$out/GameServer.dll" < /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
# The player starts once the server listens on the port the NetworkSetting asset names.
port=$(grep -o -m1 '127\.0\.0\.1:[0-9]*' src/Resources/Settings/NetworkSetting.json | cut -d: -f2)
for _ in $(seq 150); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
dotnet "stubs/Player/$out/Player.dll" "$@"
