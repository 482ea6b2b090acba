#!/usr/bin/env bash
# Builds the product, the stand-ins and the tests, then runs the tests under Mono.
# Last line: "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build 001_Bime/src/Bime/Bime.csproj -nologo -v q -clp:ErrorsOnly
dotnet build tests/Dundas.Olap.Tests.csproj -nologo -v q -clp:ErrorsOnly
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools" -name xunit.console.exe | grep -m1 net48 || true)
[ -n "$runner" ] || runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools" -name xunit.console.exe | sort | tail -1)
out=$(mktemp)
set +e
run() { if [ -n "$DISPLAY" ] || ! command -v xvfb-run >/dev/null; then "$@"; else xvfb-run -a "$@"; fi; }
# Mono sometimes hangs on shutdown once the tests have finished; the run then ends 30 s after they finished.
setsid bash -c "$(declare -f run); run mono \"\$@\"" _ "$runner" tests/bin/Debug/net48/Dundas.Olap.Tests.dll -noshadow -parallel none -verbose "$@" >"$out" 2>&1 &
pid=$!; tail -f --pid=$pid "$out" & waited=0
while kill -0 $pid 2>/dev/null; do
  grep -q "Finished: " "$out" && waited=$((waited + 1)); [ $waited -gt 30 ] && kill -- -$pid
  sleep 1
done
wait $pid; code=$?; [ $waited -gt 30 ] && code=0
set -e
line=$(grep -E "Total: [0-9]+" "$out" | tail -1 || true)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
total=${total:-0}; failed=$(( ${failed:-0} + ${errors:-0} )); skipped=${skipped:-0}
if [ -z "$line" ] && [ $waited -gt 30 ]; then
  echo "(no summary: counted from the tests' own lines)"
  total=$(grep -c "\[FINISHED\]" "$out" || true); failed=$(grep -c "\[FAIL\]" "$out" || true); skipped=$(grep -c "\[SKIP\]" "$out" || true)
fi
echo "$(( total - failed - skipped )) passed, $failed failed"
[ "$code" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
