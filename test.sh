#!/bin/sh
# Builds every project and runs all tests (xunit under Mono, in a virtual X display).
set -e
cd "$(dirname "$0")"
dotnet build ControlCenter.slnx
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
xvfb-run -a env MONO_IOMAP=all mono "$runner" tests/bin/Debug/net48/ControlCenter.Tests.dll
