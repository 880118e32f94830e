#!/usr/bin/env bash
# Starts the program here: the database (db/setup.sh: creates it, loads schema and seed when missing), the build,
# fastcgi-mono-server4 behind nginx on http://127.0.0.1:8080/ (and HTTPS on the same port) and a local SMTP sink on 127.0.0.1:1025.
# Logs and pids go to run/. `./start.sh stop` stops what it started.
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
run=$top/run
web=$top/004_FenleRexWelneLix/src
url=http://127.0.0.1:8080
cd "$top"

stop() {
    if [ -f "$run/nginx.pid" ]; then
        nginx -p "$top/" -c host/nginx.conf -e run/nginx-error.log -s stop 2>/dev/null || true
        rm -f "$run/nginx.pid"
    fi
    for name in fastcgi smtp mailqueue; do
        if [ -f "$run/$name.pid" ]; then
            kill "$(cat "$run/$name.pid")" 2>/dev/null || true
            rm -f "$run/$name.pid"
        fi
    done
}

if [ "${1:-}" = "stop" ]; then
    stop
    echo "stopped"
    exit 0
fi

stop
# PF_Uploads: where the app writes its exports (not in git); report_bundles/Temp: the REPORT_BUNDLE_PATH folder
# (seed) that api/Illustration/GetReportPDF writes into without making it
mkdir -p "$run" /tmp/welnelix/logs "$web/PF_Uploads" /tmp/welnelix/report_bundles/Temp

# The HTTPS certificate of host/nginx.conf (the code fetches its own report pages over HTTPS), made once, and
# trusted by Mono (its machine store, so as root). Its subject names the moment it was made, so that a certificate of
# another checkout on this machine, trusted before, doesn't stand for it in the check.
if [ ! -f "$run/host.crt" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=127.0.0.1/O=FenleRex host $(date +%s%N)" -addext "subjectAltName=IP:127.0.0.1,DNS:127.0.0.1,DNS:localhost" \
        -keyout "$run/host.key" -out "$run/host.crt" 2>/dev/null
fi
cert-sync --quiet "$run/host.crt"

if [ -f db/setup.sh ]; then
    echo "== database"
    bash db/setup.sh
fi

echo "== build"
dotnet build FenleRex.WelneLix.csproj -nologo -v quiet

if python3 -c 'import smtpd' 2>/dev/null; then
    echo "== SMTP sink on 127.0.0.1:1025 (mail shows in run/smtp.log)"
    nohup python3 -u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:1025 >"$run/smtp.log" 2>&1 &
    echo $! >"$run/smtp.pid"
    # the outside e-mail service stand-in: sends the code's mail queue (EMAIL_MESSAGES_T) to the sink
    nohup python3 -u stubs/mailqueue/mailqueue.py 127.0.0.1 1025 1 >"$run/mailqueue.log" 2>&1 &  # writes run/mailqueue.pid
fi

echo "== fastcgi-mono-server4 on 127.0.0.1:9000"
MONO_IOMAP=all nohup fastcgi-mono-server4 "/applications=/:$web/" /socket=tcp:127.0.0.1:9000 \
    "/logfile=$run/fastcgi.log" /loglevels=Standard >"$run/fastcgi.out" 2>&1 &
echo $! >"$run/fastcgi.pid"

echo "== nginx on $url"
nginx -p "$top/" -c host/nginx.conf -e run/nginx-error.log

echo "== waiting for $url/Login.aspx (the first request compiles the pages)"
for _ in $(seq 1 180); do
    if [ "$(curl -s -o /dev/null -w '%{http_code}' "$url/Login.aspx")" = "200" ]; then
        echo "ready: $url/Login.aspx"
        exit 0
    fi
    sleep 1
done
echo "no answer from $url/Login.aspx: see run/fastcgi.out, run/fastcgi.log, run/nginx-error.log" >&2
exit 1
