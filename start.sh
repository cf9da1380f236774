#!/usr/bin/env bash
# Builds and starts the engine against the web service's stand-in on this machine, with the example
# module in the engine's Modules folder and the settings of settings/ (WebServiceUrl points at the
# stand-in). Enter or Ctrl+C stops the engine, then the stand-in.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Velmetor.slnx -nologo -v q
out=VelmetorEngine/bin/Debug/net48
mkdir -p "$out/Modules" .run/stub .run/eventlog
cp VelmetorExampleModule/bin/Debug/net48/OOSysDriveSpace.dll "$out/Modules/"
cp stubs/open.json .run/stub/open.json
rm -f .run/stub/recorded.jsonl .run/stub/address
python3 stubs/webservice_stub.py .run/stub 8443 > .run/stub/address &
stub=$!
trap 'kill $stub' EXIT
until [ -s .run/stub/address ]; do kill -0 $stub; sleep 0.2; done
export MONO_REGISTRY_PATH="$PWD/settings" MONO_EVENTLOG_TYPE="local:$PWD/.run/eventlog"
(cd "$out" && mono OOSysEngine.exe)
