#!/bin/sh
# Builds AppAgent into out/ and starts it under mono-service in the foreground, beside the
# stand-ins for SQL Server (stubs/sqlserver), the web service (stubs/systemservice) and the
# command shell (stubs/cmd). Stop it with: kill $(cat out/AppAgent.lock)
set -e
cd "$(dirname "$0")"
dotnet build src/AppAgent.csproj -o out
# mono-service.exe run from a link beside AppAgent.exe makes Application.StartupPath out/.
ln -sf /usr/lib/mono/4.5/mono-service.exe out/mono-service.exe
mkdir -p run/data
python3 stubs/sqlserver/server.py --port "${SQL_PORT:-14330}" --data run/data --user sa --password "${SA_PASS:-AppAgent#2026}" &
SQL=$!
python3 stubs/systemservice/server.py --port 18085 --record run/systemservice.txt &
trap "kill $SQL $! 2>/dev/null" EXIT
export PATH="$PWD/stubs/cmd:$PATH" MONO_IOMAP=all
cd out
rm -f AppAgent.lock
mono mono-service.exe -l:AppAgent.lock -d:. AppAgent.exe
