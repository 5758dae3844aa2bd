#!/usr/bin/env bash
# Builds every part and runs the tests:      ./build.sh
# Builds, then starts the add-in in its host: ./build.sh word FILE.txt [BUTTON ...]
# Builds, then runs the FennoFen example:     ./build.sh fennofen [FOLDER]
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p stubs/AudioLibrary2/bin
gcc -shared -fPIC -O2 -o stubs/AudioLibrary2/bin/libole32.so stubs/AudioLibrary2/AudioLibrary2.c -lsqlite3
export LD_LIBRARY_PATH="$PWD/stubs/AudioLibrary2/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly
if [ "${1:-}" = fennofen ]; then
  shift
  exec mono examples/FennoFen/bin/Debug/net48/FennoFenExample.exe "$@"
elif [ $# -gt 0 ]; then
  exec xvfb-run -a mono examples/Host/bin/Debug/net48/Host.exe "$@"
fi
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export MONO_REGISTRY_PATH=$(mktemp -d)
log=$(mktemp)
status=0
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/Tests.dll 2>&1 | tee "$log" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' "$log" |
  awk '{ print $1 - $2 - $3 " passed, " $2 + $3 " failed" }'
exit $status
