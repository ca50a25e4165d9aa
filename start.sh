#!/usr/bin/env bash
# The start: builds the game, starts the server stand-in on 127.0.0.1 in the background and runs the
# player (the Unity player stand-in) in the foreground; typed commands on standard input (README).
# Arguments go to the player (--data DIR, --frames N). The save data lives in run/data by default.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo -clp:ErrorsOnly
out=bin/Debug/net10.0
coproc SERVER { exec dotnet "stubs/GameServer/$out/GameServer.dll" < /dev/null 2>&1; }
server=$SERVER_PID
trap 'kill $server 2>/dev/null' EXIT
# The player starts once the server says it listens; the server's lines go on to standard output.
exec 5<&"${SERVER[0]}"
while IFS= read -r line <&5; do echo "$line"; [[ $line == "GameServer listening"* ]] && break; done
cat <&5 &
dotnet "stubs/Player/$out/Player.dll" "$@"
