#!/bin/sh
# Builds the example, serves a sample video on 127.0.0.1 (the video site's stand-in) and downloads it.
# Arguments: [download | extract | convert:MP3 | convert:AVI | ...] [URL]
set -e
cd "$(dirname "$0")"
dotnet build Example.csproj -c Release -v q -nologo -clp:ErrorsOnly
site=$(mktemp -d)
ffmpeg -v error -nostdin -f lavfi -i testsrc=size=320x240:rate=25:duration=3 -f lavfi -i sine=frequency=440:duration=3 -shortest -y "$site/sample.mp4"
python3 -m http.server 8765 --bind 127.0.0.1 --directory "$site" >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
cd bin/Release/net48
mkdir -p FmLib
ln -sf "$(command -v ffmpeg)" FmLib/ffmpeg.exe
ln -sf "$(command -v ffmpeg)" 'FmLib\ffmpeg.exe'
mkdir -p "$site/out"
mono Example.exe "${2:-http://127.0.0.1:8765/sample.mp4}" "$site/out" "${1:-download}"
