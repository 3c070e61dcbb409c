#!/usr/bin/env bash
# Builds everything and runs all tests: the library's unit tests, then the web app end to end
# through nginx, with the processes that start.sh starts.
set -e
cd "$(dirname "$0")"
dotnet test 001_JsonUtils/tests
. ./start.sh
for i in $(seq 60); do curl -sf http://127.0.0.1:8080/ >/dev/null && break; sleep 2; done
passed=0
check() { # check PATH WHAT PATTERN...: the page holds every pattern, and "Error:" only where one is asked for
    local page=$(curl -s --max-time 120 "http://127.0.0.1:8080/$1") what=$2; shift 2
    fail() { echo "FAIL: $what: $1"; echo "$page"; exit 1; }
    [[ "$*" == *Error:* ]] || ! grep -q "Error:" <<<"$page" || fail "shows an error"
    for pattern; do grep -q -- "$pattern" <<<"$page" || fail "no '$pattern'"; done
    passed=$((passed + 1))
}
empty=("First name: <" "Last name: <" "Order number: <" "Order status: <")
check "" "the form" 'name="searchString"' "${empty[@]}"
check "?searchString=" "an empty question" "${empty[@]}"
status="Order status: Processing"
# The SQLite provider's native library exists for x64 only.
[ "$(uname -m)" = x86_64 ] || { status="Order number: 2"; echo "skipped: the order status (SQLite's native library is x64 only)"; }
check "?searchString=Where%20is%20order%202%20for%20John%20Smith" "a question" "First name: John" "Last name: Smith" "Order number: 2" "$status"
kill $luis; wait $luis 2>/dev/null || true
check "?searchString=Where%20is%20order%202" "the language service not running" "Error: " "Order number: <"
echo "web app: $passed passed, 0 failed"
