#!/usr/bin/env bash
# Builds, starts the stand-in camera system on 127.0.0.1 and runs the examples against it.
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o stubs/user32/libuser32.so stubs/user32/user32.c -ldl
dotnet build PelcoVideo.slnx -nologo -v q
export MONO_IOMAP=all
mono stubs/CameraSystem/bin/Debug/net48/CameraSystem.exe &
system=$!
trap 'kill $system' EXIT
sleep 2
mono examples/MpfExample/bin/Debug/net48/MpfExample.exe
mono examples/PrineRoExample/bin/Debug/net48/PrineRoExample.exe "$@"
xvfb-run -a mono examples/ExampleHost/bin/Debug/net48/ExampleHost.exe "$@"
