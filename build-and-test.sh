#!/usr/bin/env bash
# Builds everything into bin/ and runs all the tests.
set -euo pipefail
cd "$(dirname "$0")"
for m in stubs/*/Makefile; do [ -f "$m" ] && make -s -C "$(dirname "$m")"; done
dotnet build App.sln -v q -nologo
export MONO_IOMAP=all MONO_WINFORMS_XIM_STYLE=disabled
xvfb-run -a mono "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/tests.dll -noshadow -parallel none "$@"
