#!/usr/bin/env bash
# Starts SyroLin against the stand-in detector: bash start.sh [ID SERIAL FW SENSORS [more stand-in options]]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -v q -nologo 004_SyroLin/SyroLin.csproj
dotnet build -v q -nologo stubs/Detector/Detector.csproj
mkdir -p stubs/ptyshim/bin
gcc -shared -fPIC -O2 -o stubs/ptyshim/bin/libptyshim.so stubs/ptyshim/ptyshim.c -ldl
if [ $# -eq 0 ]; then set -- 6 M4SC000001 2.3 0x3F; fi
out=$(mktemp)
mono stubs/Detector/bin/Debug/net48/Detector.exe "$@" < /dev/null > "$out" 2>&1 &
trap 'pkill -P $$ >/dev/null 2>&1 || true; cat "$out"; rm -f "$out"' EXIT
until grep -q '^Port: ' "$out"; do sleep 0.2; done
export IRCOM_PORT=$(sed -n 's/^Port: //p' "$out")
export LD_PRELOAD="$PWD/stubs/ptyshim/bin/libptyshim.so"
if [ -n "${DISPLAY:-}" ]; then mono 004_SyroLin/bin/Debug/net48/SyroLin.exe; else xvfb-run -a mono 004_SyroLin/bin/Debug/net48/SyroLin.exe; fi
