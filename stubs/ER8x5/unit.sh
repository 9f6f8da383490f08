#!/usr/bin/env bash
# Starts and stops the ER815/ER825 serial unit stand-in (ER8x5SerialUnit, built by ./build.sh) on
# /dev/ttyUSB<n>, behind the serial stand-ins' socat pty (stubs/serial/head.sh).
#   unit.sh start [n] [version [largest block [ms to write a block]]]   default: n 0, version 54
#   unit.sh stop [n]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
case "${1:-}" in
  start) exec "$here/../serial/head.sh" start "${2:-0}" exec mono "$here/ER8x5SerialUnit/bin/Debug/net48/ER8x5SerialUnit.exe" "${@:3}" ;;
  stop) exec "$here/../serial/head.sh" stop "${2:-0}" ;;
  *) sed -n '2,5p' "$0"; exit 2 ;;
esac
