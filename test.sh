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
dotnet build tests/Tests.csproj -c Release -v q -nologo -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')
# FfmpegHelper looks for FmLib\ffmpeg.exe under the working directory; Mono checks that name literally and runs
# FmLib/ffmpeg.exe, so both point at Debian's ffmpeg.
cd tests/bin/Release/net48
mkdir -p FmLib
ln -sf "$(command -v ffmpeg)" FmLib/ffmpeg.exe
ln -sf "$(command -v ffmpeg)" 'FmLib\ffmpeg.exe'
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" Tests.dll -parallel none "$@"
