#!/bin/bash
# Installs what the map-drawing app needs from Debian (Mono, libgdiplus, Xvfb, and CUPS with its PDF
# printer), builds the app, the sample plug-in and the tests, then runs the tests (./run.sh test)
# or starts the app (./run.sh start).
set -e
cd "$(dirname "$0")"
need="mono-complete libgdiplus xvfb xauth cups printer-driver-cups-pdf"
if ! dpkg -s $need >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
# The printer: CUPS's PDF printer, which writes each print as a PDF file.
pgrep -x cupsd >/dev/null || /usr/sbin/cupsd
for i in $(seq 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d PDF
dotnet build stubs/SamplePlugin -c Release -nologo -v q
dotnet build tests/Mappingboard.Tests -c Release -nologo -v q
bin=src/Mappingboard/bin/Release/net48
case "$1" in
    test)
        cd tests/Mappingboard.Tests/bin/Release/net48
        rc=0
        xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe Mappingboard.Tests.dll -parallel none > /tmp/mappingboard-tests.log 2>&1 || rc=$?
        cat /tmp/mappingboard-tests.log
        summary=$(grep -o "Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*" /tmp/mappingboard-tests.log | tail -1)
        [[ $summary =~ Total:\ ([0-9]+),\ Errors:\ ([0-9]+),\ Failed:\ ([0-9]+) ]] || exit 1
        failed=$((BASH_REMATCH[2] + BASH_REMATCH[3]))
        echo "$((BASH_REMATCH[1] - failed)) passed, $failed failed"
        exit $rc
        ;;
    start)
        if [ -z "$DISPLAY" ]; then
            Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 &
            export DISPLAY=:99
            sleep 1
        fi
        cd "$bin" && exec mono Mappingboard.exe
        ;;
    *)
        echo "usage: ./run.sh test|start" >&2
        exit 2
        ;;
esac
