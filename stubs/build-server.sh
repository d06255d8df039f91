#!/usr/bin/env bash
# Stand-in build: compiles the Minecraft server stand-in (stubs/mcserver/MCServerStub.java)
# into OUTDIR/mcserver-stub.jar. Usage: bash stubs/build-server.sh OUTDIR
set -euo pipefail
if [ $# -ne 1 ]; then echo "usage: bash $0 OUTDIR" >&2; exit 2; fi
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
mkdir -p "$1"
out="$(cd "$1" && pwd)"
tmp="$(mktemp -d)"
trap 'rm -rf "$tmp"' EXIT
mkdir -p "$tmp/classes"
javac --release 8 -encoding UTF-8 -nowarn -d "$tmp/classes" "$here/mcserver/MCServerStub.java"
printf 'Main-Class: MCServerStub\n' > "$tmp/manifest.txt"
jar cfm "$out/mcserver-stub.jar" "$tmp/manifest.txt" -C "$tmp/classes" .
echo "built $out/mcserver-stub.jar"
