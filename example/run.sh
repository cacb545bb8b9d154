#!/usr/bin/env bash
# Runs the example against the soldering station stand-in: builds both, links two ptys with socat,
# starts the stand-in on one end with a data file, runs the example on the other end (under the
# serial-line shim), then stops the stand-in and socat.
# Usage: bash example/run.sh [GENERATION] [NAME=VALUE]
#   GENERATION: v2 (default), v10, v0_4, v0_3, old3150 -- the data file stubs/Station/data/GENERATION.txt
#   NAME=VALUE: the setting to write and read back (default SetTemp=360, the first tool's set temperature)
# A real station: dotnet build example/Example.csproj, then
#   mono example/bin/Debug/net48/Example.exe PORT [BAUD] [NAME=VALUE] [v0_4|v0_3|old3150]
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
generation="${1:-v2}"
write="${2:-SetTemp=360}"
data="$root/stubs/Station/data/$generation.txt"
[ -f "$data" ] || { echo "no data file $data" >&2; exit 2; }
case "$generation" in v2|v10) word="" ;; *) word="$generation" ;; esac

dotnet build "$root/stubs/Station/Station.csproj" -nologo -v q >/dev/null
dotnet build "$root/example/Example.csproj" -nologo -v q >/dev/null

tmp="$(mktemp -d)"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null; rm -rf "$tmp"' EXIT
socat pty,raw,echo=0,link="$tmp/station" pty,raw,echo=0,link="$tmp/example" & pids+=($!)
for _ in $(seq 50); do [ -e "$tmp/station" ] && [ -e "$tmp/example" ] && break; sleep 0.1; done

shim="$root/stubs/serial-line/with-serial-line.sh"
bash "$shim" mono "$root/stubs/Station/bin/Debug/net48/Station.exe" "$tmp/station" "$data" > "$tmp/station.out" & pids+=($!)
for _ in $(seq 100); do grep -q ready "$tmp/station.out" && break; sleep 0.1; done

bash "$shim" mono "$root/example/bin/Debug/net48/Example.exe" "$tmp/example" "$write" $word
