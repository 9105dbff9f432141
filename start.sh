#!/bin/bash
# Builds the page, makes the database if it is absent and serves the page on http://127.0.0.1:8080/.
set -e
cd "$(dirname "$0")"
(cd src && npm install --no-audit --no-fund)
dotnet build src/Web.csproj
mkdir -p run src/App_Data
[ -f src/App_Data/cas.db ] || sqlite3 src/App_Data/cas.db < db/schema.sql
fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
echo $! > run/fastcgi.pid
nginx -p "$PWD/" -c nginx.conf
