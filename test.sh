#!/usr/bin/env bash
# Builds the solution and runs every test project (Windows Forms tests need a display: Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build CallMeManager.slnx
xvfb-run -a dotnet test CallMeManager.slnx --no-build
