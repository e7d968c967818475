#!/bin/sh
# Builds AppAgent and its tests, starts the SQL Server and web-service stand-ins on loopback and
# runs the tests under Mono with xunit's console runner, copied beside the tests so that
# Application.StartupPath is their folder.
set -e
cd "$(dirname "$0")"
command -v mono >/dev/null || { apt-get update && apt-get install -y mono-complete; }
dotnet build tests/AppAgent.Tests/AppAgent.Tests.csproj -o tests/out
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net452/* tests/out/
# Without app domains (under Mono a SoapHttpClientProtocol loses a domain's own config file)
# the tests read the runner's config file: give it the tests' settings.
cp tests/out/AppAgent.Tests.dll.config tests/out/xunit.console.exe.config
export APPAGENT_ROOT="$PWD" APPAGENT_RUN="$(mktemp -d)" APPAGENT_SQL_PORT=14331 APPAGENT_SA_PASS='Test#Pass1'
mkdir -p "$APPAGENT_RUN/data"
python3 stubs/sqlserver/server.py --port $APPAGENT_SQL_PORT --data "$APPAGENT_RUN/data" --user sa --password "$APPAGENT_SA_PASS" &
SQL=$!
python3 stubs/systemservice/server.py --port 18086 --record "$APPAGENT_RUN/systemservice.txt" &
trap "kill $SQL $! 2>/dev/null" EXIT
sleep 2
export PATH="$PWD/stubs/cmd:$PATH" MONO_IOMAP=all
cd tests/out
mono xunit.console.exe AppAgent.Tests.dll -parallel none -appdomains denied
