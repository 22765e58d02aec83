#!/usr/bin/env bash
# Builds every part and runs the tests under Mono: the pty shim for the stand-in detector's port,
# MariaDB on 127.0.0.1 for DbUtilities, and Xvfb for the windows.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p stubs/ptyshim/bin
gcc -shared -fPIC -O2 -o stubs/ptyshim/bin/libptyshim.so stubs/ptyshim/ptyshim.c -ldl
bash 002_DALRERIXDbUtilities/db/start-mariadb.sh
export LD_PRELOAD="$PWD/stubs/ptyshim/bin/libptyshim.so"
xvfb-run -a dotnet test tests/SyroLin.Tests "$@"
