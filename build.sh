#!/usr/bin/env bash
# Builds every part and runs the tests:      ./build.sh
# Builds, then starts the add-in in its host: ./build.sh word FILE.txt [BUTTON ...]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly
if [ $# -gt 0 ]; then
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
