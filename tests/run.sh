#!/bin/bash
# Builds everything and runs all tests under Mono, inside Xvfb so that forms can be made.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/GoogleVoice.Tests.csproj -nologo -v q
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
MONO_IOMAP=all xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/GoogleVoice.Tests.dll -noshadow
