#!/usr/bin/env bash
# The test command: builds the solution, starts the servers, runs the tests, stops the servers.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/install.sh
dotnet build Backend.sln -nologo -v q
if [ -f tests/Tests.csproj ]; then
  bash scripts/servers.sh start
  trap 'bash scripts/servers.sh stop' EXIT
  dotnet test tests/Tests.csproj --no-build -nologo
fi
