#!/usr/bin/env bash
# Starts and stops the C4D serial head stand-in (c4dhead.c) behind a pseudo-terminal linked as
# /dev/ttyUSB<n>, made by socat; builds it and the pty shim (ptyshim.c) with gcc when needed.
#   head.sh start [n] [version [channels]]   head on /dev/ttyUSB<n> (default 0, version 21, 1 channel)
#   head.sh start [n] exec <command...>      another device program behind the port instead;
#                                            "exec sleep infinity" gives a port where nothing answers
#   head.sh stop [n]
#   head.sh shim                             builds the shim and prints its path, for LD_PRELOAD
# Programs that open the port under Mono need LD_PRELOAD=$(stubs/serial/head.sh shim).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bin=$here/bin
mkdir -p "$bin"
[ "$bin/ptyshim.so" -nt "$here/ptyshim.c" ] || gcc -shared -fPIC -O2 -o "$bin/ptyshim.so" "$here/ptyshim.c" -ldl
[ "$bin/c4dhead" -nt "$here/c4dhead.c" ] || gcc -O2 -o "$bin/c4dhead" "$here/c4dhead.c" -lm
n=${2:-0}
pidfile=$bin/head$n.pid
case "${1:-}" in
  shim) echo "$bin/ptyshim.so" ;;
  start)
    "$0" stop "$n"
    head="$bin/c4dhead ${3:-21} ${4:-1}"
    [ "${3:-}" = exec ] && head="${*:4}"
    socat PTY,link=/dev/ttyUSB$n,raw,echo=0,ignoreeof EXEC:"$head" \
      </dev/null >"$bin/head$n.log" 2>&1 &
    echo $! > "$pidfile"
    for _ in $(seq 50); do [ -e /dev/ttyUSB$n ] && exit 0; sleep 0.1; done
    echo "head.sh: /dev/ttyUSB$n did not appear" >&2; exit 1 ;;
  stop)
    if [ -f "$pidfile" ]; then
      kill "$(cat "$pidfile")" 2>/dev/null || true
      rm -f "$pidfile"
      for _ in $(seq 50); do [ -e /dev/ttyUSB$n ] || break; sleep 0.1; done
    fi ;;
  *) sed -n '2,9p' "$0"; exit 2 ;;
esac
