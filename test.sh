#!/usr/bin/env bash
# Builds everything in the build (Selvinex.slnx) and runs all tests under Mono (with Xvfb where there is no display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Selvinex.slnx -c Debug
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a)
"${display[@]}" mono "$runner" tests/Selvinex.Tests/bin/Debug/net48/Selvinex.Tests.dll -parallel none -noappdomain
