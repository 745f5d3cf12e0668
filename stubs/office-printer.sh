#!/bin/bash
# Stand-in for the office printer: starts CUPS unless it runs, and adds the queue "Office",
# which prints to /dev/null, as the machine's default printer. Mono lists its printers from CUPS.
set -e
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
    cupsd
    for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
fi
lpadmin -p Office -E -v file:///dev/null -m drv:///sample.drv/generic.ppd
lpadmin -d Office
