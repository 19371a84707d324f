#!/usr/bin/env bash
# Builds every project and runs all tests under Mono, inside a virtual display for WinForms.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj -nologo -v q
dotnet build tests/Tests.csproj -nologo -v q
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Debug/net48/Tests.dll -noappdomain -parallel none | tee tests/bin/xunit.log || status=$?
# The summary again as one plain line: passed, failed, skipped.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/echo "xunit: $((\1-\2-\3-\4)) passed, $((\2+\3)) failed, \4 skipped"/p' tests/bin/xunit.log | bash
exit ${status:-0}
