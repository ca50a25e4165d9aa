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
sleep 1
dotnet "stubs/Player/$out/Player.dll" "$@"
