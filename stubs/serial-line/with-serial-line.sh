#!/usr/bin/env bash
# Serial line stand-in: builds ptyshim.c (modem-signal ioctls answered on a pty, so Mono's SerialPort
# opens the ptys that socat links) and runs the given command with it preloaded. The tests and the
# example start socat themselves.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "$here/bin"
if [ ! -f "$here/bin/libptyshim.so" ] || [ "$here/ptyshim.c" -nt "$here/bin/libptyshim.so" ]; then
  gcc -shared -fPIC -O2 -o "$here/bin/libptyshim.so" "$here/ptyshim.c" -ldl
fi
export LD_PRELOAD="$here/bin/libptyshim.so${LD_PRELOAD:+:$LD_PRELOAD}"
exec "$@"
