#!/usr/bin/env bash
# Builds the solution and runs every test project (Windows Forms tests need a display: Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build CallMeManager.slnx
# The MQTT broker for the 2Voice remote-editing tests, on 127.0.0.1 only.
pgrep -x mosquitto >/dev/null || mosquitto -d -p 1883
xvfb-run -a dotnet test CallMeManager.slnx --no-build
