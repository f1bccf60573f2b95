#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono (and Xvfb, for WinForms).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o stubs/user32/libuser32.so stubs/user32/user32.c -ldl
dotnet build PelcoVideo.slnx -nologo -v q
export MONO_IOMAP=all
xvfb-run -a mono "$HOME/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" \
  tests/PelcoVideo.Tests/bin/Debug/net48/PelcoVideo.Tests.dll --noresult
