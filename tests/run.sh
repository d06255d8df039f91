#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono in Xvfb from the tests' output folder
# (so Application.StartupPath is a folder the tests own). Extra arguments go to xunit.console.
set -euo pipefail
cd "$(dirname "$0")/MCSGUI.Tests"
dotnet build -nologo -v q
cd bin/Debug/net48
# the program refuses to run from the temp folder: keep the temp folder apart from this checkout
mkdir -p tmp
export TMPDIR="$PWD/tmp" MONO_IOMAP=all
# openbox: a window manager, so that minimising (the tray job) happens as on a desktop
xvfb-run -a -s "-screen 0 1024x768x24" bash -c 'openbox & sleep 1; mono xunit.console.exe MCSGUI.Tests.dll -parallel none -noshadow "$@"' run "$@"
