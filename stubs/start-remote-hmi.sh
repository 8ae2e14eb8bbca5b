#!/usr/bin/env bash
# Stand-in for the launcher that opens a remote HMI session (outside this project): it writes
# init.txt as the launcher would, starts the stand-in instrument on 127.0.0.1, then the program.
# Run after `dotnet build RemoteHMI.slnx -c Release`; needs a display (xvfb-run -a works).
# With a URL argument (such as http://localhost) init.txt hands the program that URL instead.
set -e
cd "$(dirname "$0")/.."
data="${XDG_CONFIG_HOME:-$HOME/.config}/Zenritro/NumaViewRemote"
mkdir -p "$data"
printf 'Remote HMI\nDemo Instrument\n127.0.0.1\n4000\n5000\n8180\n1\n%s\n%s\n' \
    "$([ -n "${1:-}" ] && echo true || echo false)" "${1:-}" > "$data/init.txt"
mono stubs/Instrument/bin/Release/net48/Instrument.exe 127.0.0.1 8180 4000 5000 &
trap 'kill $!' EXIT
sleep 1
mono Win.RemoteHMI/bin/Release/net48/Win.RemoteHMI.exe
