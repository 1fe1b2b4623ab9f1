#!/usr/bin/env bash
# Installs the Debian packages the build, the tests and the programs need; does nothing when they are there.
set -euo pipefail
packages="mono-devel xvfb xauth libgdiplus fonts-dejavu-core mosquitto"
missing=""
for p in $packages; do
    dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
