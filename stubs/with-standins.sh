#!/usr/bin/env bash
# Runs a command (the installer, or the tests) against the stand-ins, from a built checkout:
# the stand-in dashboard server on 127.0.0.1:8765, msiexec.exe and cmd.exe first on PATH, Mono's
# registry seeded as a machine with .NET 4.7.2 (Release 461814) where no Release is there yet, and
# the built SolroRix.exe.config and Tests.dll.config pointed at the server. Records and logs go to
# $STANDIN_RUN. Usage: stubs/with-standins.sh COMMAND [ARGS...]
set -e
here=$(cd "$(dirname "$0")" && pwd)
export STANDIN_RUN=${STANDIN_RUN:-/tmp/solrorix-standins} MONO_IOMAP=all PATH="$here/bin:$PATH"
mkdir -p "$STANDIN_RUN"

csharp -e 'var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\1033");
    if (key.GetValue("Release") == null) key.SetValue("Release", 461814);'

for config in "$here"/../src/bin/Debug/net48/SolroRix.exe.config "$here"/../tests/bin/Debug/net48/Tests.dll.config; do
    [ -f "$config" ] && sed -i -E 's#<value>https?://[^/<]+#<value>http://127.0.0.1:8765#' "$config"
done

mono "$here/DashboardServer/bin/Debug/net48/DashboardServer.exe" 8765 \
    "$here/StandInInstaller/bin/Debug/net48/StandInInstaller.exe" "$STANDIN_RUN/devices.log" 500 \
    > "$STANDIN_RUN/server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
until grep -q "Listening" "$STANDIN_RUN/server.log" 2>/dev/null; do sleep 0.2; done
"$@"
