#!/usr/bin/env bash
# Starts ElviTor under Mono together with the device stand-in (stubs/device.py) on a
# pseudo-terminal, and stops the stand-in when the program ends.
# Usage: bash stubs/start.sh [PORT]
set -e
cd "$(dirname "$0")/.."
port=${1:-/tmp/elvitor-device}
dotnet build src/ElviTor.csproj -v q --nologo
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
rm -f "$port"
python3 stubs/device.py "$port" &
trap "kill $!" EXIT
until [ -e "$port" ]; do sleep 0.1; done
echo "Firmware update: type $port as the port; a sample hex file is stubs/firmware.hex"
LD_PRELOAD=$PWD/stubs/ptyshim.so mono src/bin/Debug/net48/ElviTor.exe
