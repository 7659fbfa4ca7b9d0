#!/usr/bin/env bash
# Starts a program as its user runs it, against the stand-in (stubs/server.py), run as root:
#   bash start.sh tiebabox                          TiebaBox.exe from bin/
#   bash start.sh update PROGRAM_DIR SERVED_DIR     the updater in PROGRAM_DIR, updating it from SERVED_DIR
# The stand-in's output (the login code among it) shows here and in /tmp/tbbox-stub.log.
set -euo pipefail
cd "$(dirname "$0")"
source stubs/hosts.sh
dotnet build tests >/dev/null
served=${3:-/tmp/tbbox-update}
mkdir -p "$served"
pkill -f stubs/server.py || true
python3 stubs/server.py --update-root "$served" 2>&1 | tee /tmp/tbbox-stub.log &
sleep 2
export MONO_IOMAP=all
if [ "$1" = update ]; then
    mkdir -p "$2"
    [ -f "$2/Tiebabox_Update.exe" ] || cp -r bin/*.exe bin/*.dll bin/*.config "$2"/
    cd "$2" && mono Tiebabox_Update.exe
else
    cd bin && mono TiebaBox.exe
fi
