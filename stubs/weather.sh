#!/usr/bin/env bash
# Runs a command with the weather stand-in (stubs/WeatherService, built) as its HTTPS proxy and
# its CA as the trusted certificates, then stops the stand-in and exits with the command's code.
here=$(cd "$(dirname "$0")" && pwd)
run=$(mktemp -d)
dotnet "$here/WeatherService/bin/Debug/net10.0/WeatherService.dll" "$run" &
server=$!
for _ in $(seq 100); do
    [ -f "$run/port" ] && break
    sleep 0.1
done
[ -f "$run/port" ] || { echo "weather stand-in did not start" >&2; kill $server; exit 1; }
HTTPS_PROXY="http://127.0.0.1:$(cat "$run/port")" SSL_CERT_FILE="$run/ca.pem" "$@"
code=$?
kill $server
rm -rf "$run"
exit $code
