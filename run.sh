#!/usr/bin/env bash
# ./run.sh start : builds, then serves the site (SQL Server stand-in, fastcgi-mono-server4, nginx,
#                  a local SMTP server) on 127.0.0.1 until Ctrl-C
# ./run.sh test  : builds, starts the same on the test ports with a fresh database, runs the tests, stops
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
MODE=${1:-start}
source deploy/ports.env
if [ "$MODE" = test ]; then P=TEST; else P=START; fi
HTTP_PORT=$(eval echo \$${P}_HTTP_PORT); FASTCGI_PORT=$(eval echo \$${P}_FASTCGI_PORT)
DB_PORT=$(eval echo \$${P}_DB_PORT); SMTP_PORT=$(eval echo \$${P}_SMTP_PORT)
RUN=$ROOT/.run/$MODE
mkdir -p "$RUN"

dotnet build InstrumentBooking.csproj -nologo -v q
dotnet build stubs/SqlServerStandIn/SqlServerStandIn.csproj -nologo -v q

SITE=$ROOT/site
if [ "$MODE" = test ]; then
    # the test site is a copy of site/ whose web.config names the test ports
    rm -rf "$RUN/site" "$RUN/standin.db"*
    cp -r site "$RUN/site"
    SITE=$RUN/site
    sed -i "s/127.0.0.1,$START_DB_PORT/127.0.0.1,$DB_PORT/; s/127.0.0.1:$START_SMTP_PORT/127.0.0.1:$SMTP_PORT/" "$SITE/web.config"
fi

PIDS=()
stop() { for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null || true; done; wait 2>/dev/null || true; }
trap stop EXIT
trap 'exit 130' INT TERM

dotnet stubs/SqlServerStandIn/bin/Debug/net10.0/SqlServerStandIn.dll "$DB_PORT" "$RUN/standin.db" site/App_Data/schema.sql > "$RUN/standin.log" 2>&1 &
PIDS+=($!)
/usr/bin/python3 -u -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" > "$RUN/mail.log" 2>&1 &
PIDS+=($!)
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
PIDS+=($!)
sed "s#@RUN@#$RUN#g; s#@SITE@#$SITE#g; s#@HTTP_PORT@#$HTTP_PORT#g; s#@FASTCGI_PORT@#$FASTCGI_PORT#g" deploy/nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" -p "$RUN" > "$RUN/nginx.log" 2>&1 &
PIDS+=($!)

URL=http://127.0.0.1:$HTTP_PORT
for i in $(seq 1 120); do
    if curl -s -o /dev/null -w '%{http_code}' "$URL/MAA/client2/Login.aspx" | grep -q 200; then break; fi
    sleep 1
done

if [ "$MODE" = test ]; then
    MAIL_LOG="$RUN/mail.log" dotnet test tests/Tests.csproj -nologo
else
    echo "Users' site: $URL/MAA/client2/   Admin: $URL/CYREREL/Admin/AdminLogin.aspx   (Ctrl-C stops)"
    wait
fi
