#!/usr/bin/env bash
# Starts the stand-in servers on this machine (unless they already run), then the host, which
# reads taps from standard input. Settings: see README.
dir=$(dirname "$0")
dotnet build "$dir/host/Host.csproj" -nologo -v q >&2 && dotnet build "$dir/stubs/Servers/Servers.csproj" -nologo -v q >&2 || exit 1
export HTTP_PORT=${HTTP_PORT:-5080} MATCH_PORT=1946
export GAME_SERVER_URL=${GAME_SERVER_URL:-http://localhost:$HTTP_PORT/}
export PLAY_GAMES_ID=${PLAY_GAMES_ID-player1} PLAY_GAMES_NAME=${PLAY_GAMES_NAME-Player One}
if ! (exec 3<>/dev/tcp/localhost/$HTTP_PORT) 2>/dev/null; then
    dotnet "$dir/stubs/Servers/bin/Debug/net10.0/Servers.dll" >&2 &
    trap "kill $!" EXIT
    sleep 1
fi
dotnet "$dir/host/bin/Debug/net10.0/Host.dll"
