#!/usr/bin/env bash
# Starts CallMeManager against this machine: the cloud stand-in on 127.0.0.1:8765, mosquitto on 127.0.0.1:1883 and,
# when its configuration file is there, the 2Voice gateway stand-in; the program's settings point at them.
# Under Xvfb when there is no display. Run ./test.sh (or dotnet build CallMeManager.slnx) first.
set -euo pipefail
cd "$(dirname "$0")"
run=${RUN_DIR:-/tmp/callmemanager-run}
mkdir -p "$run/config/CallMeManager" "$run/config/ResidentsWorker"
export XDG_CONFIG_HOME="$run/config"
for app in CallMeManager ResidentsWorker; do
    [ -f "$run/config/$app/settings.xml" ] || cat > "$run/config/$app/settings.xml" <<XML
<settings>
  <setting key="cloudAddress" value="http://127.0.0.1:8765/" />
  <setting key="firmwareManifestServer" value="http://127.0.0.1:8765/FIRMWARE" />
  <setting key="componentServerAddress" value="http://127.0.0.1:8765/QuanoRenCom/components" />
  <setting key="uptkProxyHost" value="127.0.0.1" />
  <setting key="mqttBrokerHost" value="127.0.0.1" />
  <setting key="mqttBrokerPort" value="1883" />
  <setting key="manualsAddress" value="$PWD/CallMeManager/bin/Debug/net48/Manuals/" />
</settings>
XML
done
pids=()
trap 'kill ${pids[@]+"${pids[@]}"} 2>/dev/null || true' EXIT
mono stubs/BelbedexCloud/bin/Debug/net48/BelbedexCloud.exe 8765 "$run/cloud.json" --components "$run/components" &
pids+=($!)
pgrep -x mosquitto >/dev/null || mosquitto -d -p 1883
gateway=${GATEWAY_CONFIG:-$run/gateway.json}
if [ -f "$gateway" ]; then
    mono stubs/TwoVoiceDevice/bin/Debug/net48/TwoVoiceDevice.exe --broker 127.0.0.1:1883 --config "$gateway" &
    pids+=($!)
fi
cd CallMeManager/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then mono CallMeManager.exe; else xvfb-run -a -s "-screen 0 1400x900x24" mono CallMeManager.exe; fi
