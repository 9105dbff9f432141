#!/bin/bash
# Builds, serves the page on a fresh database, runs the tests against it and stops the host again.
cd "$(dirname "$0")"
rm -f src/App_Data/cas.db
trap 'kill $(cat run/fastcgi.pid run/nginx.pid 2>/dev/null) 2>/dev/null' EXIT
bash start.sh || exit 1
for i in $(seq 120); do
    [ "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/OPBilling.aspx)" = 302 ] && break
    sleep 1
done
dotnet test tests
