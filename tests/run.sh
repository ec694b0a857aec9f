#!/usr/bin/env bash
# Builds the programs and their tests, then runs the tests under Mono inside Xvfb, in a network
# namespace of their own (loopback only), with a throwaway HOME.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/RDPManager.Tests/RDPManager.Tests.csproj -nologo -v q -c Debug
out=tests/RDPManager.Tests/bin/Debug/net48
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
cp "$runner"/xunit.* "$out"/ 2>/dev/null || true
export MONO_IOMAP=all HOME=$(mktemp -d)
exec unshare -n sh -c '
  ip link set lo up && ip route add default dev lo
  exec xvfb-run -a -s "-screen 0 1280x1024x24" mono "$0"/xunit.console.exe "$0"/RDPManager.Tests.dll -parallel none -noshadow
' "$PWD/$out"
