#!/usr/bin/env bash
# Builds everything into bin/ and runs all the tests.
set -euo pipefail
cd "$(dirname "$0")"
for m in stubs/*/Makefile; do [ -f "$m" ] && make -s -C "$(dirname "$m")"; done
dotnet build App.sln -v q -nologo
export MONO_IOMAP=all MONO_WINFORMS_XIM_STYLE=disabled
xunit="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# The shell keeps its projects, workspace and outputs beside the running program, in a test the
# runner: a copy of it in a folder of this run.
runner="$(mktemp -d)"
cp -r "$(dirname "$xunit")/." "$runner"
xunit="$runner/xunit.console.exe"
# Mono's X11 layer now and then crashes a process whose windows live on several threads, so each
# class that opens windows runs in a process of its own, and a run that dies before the runner's
# summary (a crash, not a failed test) is tried again, twice at most. Each runner is a process
# group of its own, which is ended with all that the run started (the trace server, tracedproc,
# Xvfb).
log="$(mktemp)"
trap 'rm -rf "$runner" "$log"' EXIT
once() {
	setsid xvfb-run -a mono "$xunit" bin/tests.dll -noshadow -parallel none "$@" > "$log" 2>&1 &
	local group=$! rc=0
	wait $group || rc=$?
	kill -- -$group 2>/dev/null || true
	cat "$log"
	return $rc
}
run() {
	for try in 1 2 3; do
		once "$@" && return 0
		grep -q "TEST EXECUTION SUMMARY" "$log" && return 1
		echo "runner crashed; once more"; sleep 3
	done
	return 1
}
[ $# -gt 0 ] && { run "$@"; exit; }
windows="AnalyzerTests AnalyzerTraceViewTests AnalyzerFunctionViewsTests ShellTests ShellTraceTests ShellProjectJobsTests"
run $(for c in $windows; do echo -noclass $c; done)
for c in $windows; do run -class $c; done
