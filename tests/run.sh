#!/usr/bin/env bash
# Builds the programs and their tests, then runs the tests under Mono inside Xvfb, in a network
# namespace of their own (loopback only), with a throwaway HOME.
set -eu
cd "$(dirname "$0")/.."
dotnet build src/BatchRemote/BatchRemote.csproj -nologo -v q -c Debug
dotnet build tests/RDPManager.Tests/RDPManager.Tests.csproj -nologo -v q -c Debug
out=tests/RDPManager.Tests/bin/Debug/net48
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
cp "$runner"/xunit.* "$out"/ 2>/dev/null || true
# The update check's host is mapped to loopback inside the namespace.
# The SSH tests log in to an sshd on 127.0.0.1:2222 as this throwaway user.
id rdptest >/dev/null 2>&1 || useradd -m -s /bin/sh rdptest
echo 'rdptest:Rdp-test-1' | chpasswd
mkdir -p /run/sshd
export MONO_IOMAP=all HOME=$(mktemp -d)
hosts=$(mktemp); { cat /etc/hosts; echo "127.0.0.1 updates.example"; } > "$hosts"
exec unshare -n -m sh -c '
  ip link set lo up && ip route add default dev lo
  mount --bind "$1" /etc/hosts
  /usr/sbin/sshd -D -p 2222 -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes -o PidFile=none &
  sshd=$!
  xvfb-run -a -s "-screen 0 1280x1024x24" mono "$0"/xunit.console.exe "$0"/RDPManager.Tests.dll -parallel none -noshadow
  rc=$?; kill $sshd; exit $rc
' "$PWD/$out" "$hosts"
