#!/usr/bin/env bash
# Builds the web app and the LUIS stand-in, creates the database when it is missing and serves the
# app on http://127.0.0.1:8080/ until stopped. test.sh sources it to start the same processes.
cd "$(dirname "${BASH_SOURCE[0]}")"
web=$PWD/002_IntelligentOrderInquiriesControl/src
dotnet build stubs/Luis && dotnet build "$web" || exit 1
[ -f "$web/App_Data/orders.db" ] || sqlite3 "$web/App_Data/orders.db" < "$web/App_Data/orders.sql"
dotnet stubs/Luis/bin/Debug/net10.0/Luis.dll & luis=$!
fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:9000 & fastcgi=$!
nginx -p "$web" -e stderr -c "$PWD/stubs/nginx.conf" & nginx=$!
trap 'kill $luis $fastcgi $nginx 2>/dev/null' EXIT
[ "$0" = "${BASH_SOURCE[0]}" ] || return 0
echo "Serving on http://127.0.0.1:8080/ (Ctrl+C stops it)"
wait
