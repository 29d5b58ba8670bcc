#!/usr/bin/env bash
# Starts the program as a player would: the game's server stand-in (stubs/Server) on 127.0.0.1 at the port
# that 016_SelneTia/StreamingAssets/config.json names in atlasHost, then the Player (stubs/Player, Unity's part),
# which reads debug-console lines from standard input. Arguments go to the Player: [--fresh] [--home DIR] [--seconds N].
set -euo pipefail
cd "$(dirname "$0")/.."

port=$(sed -n 's|.*"atlasHost": *"http://127\.0\.0\.1:\([0-9]*\).*|\1|p' 016_SelneTia/StreamingAssets/config.json)
if [ -z "$port" ]; then
    echo "config.json: atlasHost is not http://127.0.0.1:PORT" >&2
    exit 1
fi

dotnet build stubs/Server/Server.csproj -nologo -v q -clp:NoSummary
dotnet build stubs/Player/Player.csproj -nologo -v q -clp:NoSummary

dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" &
server=$!
trap 'kill "$server" 2>/dev/null || true' EXIT

for _ in $(seq 1 100); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
        break
    fi
    if ! kill -0 "$server" 2>/dev/null; then
        echo "the server stand-in did not start" >&2
        exit 1
    fi
    sleep 0.1
done

dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
