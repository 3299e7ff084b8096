#!/usr/bin/env bash
# Builds everything, starts the site (start.sh), runs the xunit tests under Mono, stops the site.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q tests/Tests.csproj
dotnet build -nologo -v q examples/Import
./start.sh
trap './start.sh stop; rm -f web/admin/jobs.aspx' EXIT
packages=$(dotnet nuget locals global-packages -l | sed "s/^global-packages: //")
MONO_IOMAP=all mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Tests.dll "$@"
