#!/usr/bin/env bash
# Builds every project of the solution; "./build.sh test" also runs all tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build C4DProfiler.sln -c Debug -nologo -v minimal
if [ "${1:-}" = "test" ]; then
  runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
  export MONO_IOMAP=all
  export LD_PRELOAD=$(stubs/serial/head.sh shim)
  xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow
fi
