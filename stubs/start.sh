#!/bin/sh
# Starts the document server stand-in with the demo user (demo/demo, watch plugin) on 127.0.0.1:8080
# and the Outlook stand-in with the add-in. Data stays under $DATA (default ~/.local/share/dortaRexDemo).
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
DATA="${DATA:-$HOME/.local/share/dortaRexDemo}"
dotnet build -v q -nologo jalteRex.sln
OUT=jalteRex/bin/Debug/net48
# What the add-in's installer puts in place: the icon that sent mails embed.
ICONS="${XDG_CONFIG_HOME:-$HOME/.config}/dortaRex Outlook Add-In/Resources"
mkdir -p "$ICONS" && cp "$OUT/AttachFileIcon.png" "$ICONS/"
mono stubs/DortaRexServer/bin/Debug/net48/DortaRexServer.exe --port 8080 --data "$DATA/server" --user demo:demo --watch &
SERVER=$!
trap 'kill $SERVER' EXIT
mono stubs/OutlookHost/bin/Debug/net48/OutlookHost.exe "$PWD/$OUT/jalteRex.dll" --data "$DATA/outlook"
