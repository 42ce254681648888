#!/bin/sh
# Installs what a new Debian machine lacks, builds the library, its stand-ins and tests, and runs the tests under Mono.
set -e
cd "$(dirname "$0")"
missing=""
for package in mono-complete libgdiplus ffmpeg; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dotnet build tests/Tests.csproj -c Release -v q -nologo
packages=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/net48/Tests.dll -parallel none "$@"
