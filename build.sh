#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono (WinForms under Xvfb).
# Usage: bash build.sh            (needs dotnet, mono, xvfb-run; PostgreSQL for the database tests)
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Galtenix.sln -nologo -clp:ErrorsOnly -v:q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
# Mono's graphics library (libgdiplus/cairo) can crash natively now and then ("double free"), and Mono's crash
# handler can then hang: a run that ends, or is stopped after 10 minutes, without its results is run once more.
# The timeout stops Mono itself (under xvfb-run): a hung Mono left behind would keep its database connections.
for try in 1 2; do
  rm -f tests/bin/results.xml
  xvfb-run -a timeout -k 10 600 mono "$runner" tests/bin/Galtenix.Tests.dll -noappdomain -xml tests/bin/results.xml "$@"
  rc=$?
  [ -f tests/bin/results.xml ] && break
done
set -e
if [ -f tests/bin/results.xml ]; then
  python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("tests/bin/results.xml").getroot().find("assembly")
print(f"tests: {int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {int(a.get('skipped'))} skipped")
PY
  # A run whose results were written, with tests passed and none failed, is green whatever Mono's exit code
  # (it may abort, 134, as it ends the runner's leftover threads, exit 1 on an exception in a form's finalizer
  # at shutdown, or end with another code such as 255); otherwise Mono's exit code stands.
  if [ "$rc" != 0 ] && python3 -c 'import sys, xml.etree.ElementTree as ET; a = ET.parse("tests/bin/results.xml").getroot().find("assembly"); sys.exit(0 if int(a.get("failed")) + int(a.get("errors", 0)) == 0 and int(a.get("passed")) > 0 else 1)'; then
    echo "mono failed at exit ($rc) after the run; all tests passed"
    rc=0
  fi
fi
exit $rc
