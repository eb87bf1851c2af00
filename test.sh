#!/bin/bash
# Builds the program and its tests, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/AIWar.Tests/AIWar.Tests.csproj -c Release -nologo -v q -clp:NoSummary
runner="$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
status=0
xvfb-run -a mono "$runner" tests/AIWar.Tests/bin/Release/net48/AIWar.Tests.dll -xml tests/results.xml || status=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse('tests/results.xml').getroot().find('assembly')
print('%s passed, %s failed, %s skipped' % (a.get('passed'), a.get('failed'), a.get('skipped')))
PY
exit $status
