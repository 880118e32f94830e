#!/bin/bash
# Builds the program and its tests, starts the database and the host (start.sh), runs the tests
# under Mono and prints "N passed, N failed". Exits non-zero when a test fails or none ran.
set -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
./start.sh || exit 1
dotnet build tests/FenleRex.Tests/FenleRex.Tests.csproj -v q -clp:NoSummary || exit 1
pkgs=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
mono "$pkgs/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/FenleRex.Tests/bin/FenleRex.Tests.dll \
  -noshadow -xml run/tests.xml
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse('run/tests.xml').getroot().find('assembly')
passed, failed = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', 0))
print('%d passed, %d failed' % (passed, failed))
sys.exit(1 if failed or not passed else 0)
PY
