#!/usr/bin/env bash
# Starts the example on 127.0.0.1: builds PelriNia into bin/, creates the shop database from
# shop.sql, and starts the stand-in SQL Server (port 14330, as web.config says),
# fastcgi-mono-server4 (port 9000) and nginx (port 8080), which passes .aspx requests to it.
# Needs Debian's mono-complete, mono-fastcgi-server4 and nginx-light. Run again to restart.
set -euo pipefail
cd "$(dirname "$0")"
here=$PWD
mkdir -p run
for pid in run/*.pid; do
  [ -e "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
done
rm -f run/*.pid run/shop.db
sleep 1

dotnet build ../src/PelriNia.csproj -o bin >run/build.log
dotnet build ../stubs/SqlServer -o run/sqlserver >>run/build.log

dotnet run/sqlserver/SqlServerStandIn.dll 14330 "$here/run/shop.db" shop.sql >run/sqlserver.log 2>&1 &
echo $! >run/sqlserver.pid
for i in $(seq 60); do grep -q listening run/sqlserver.log && break; sleep 0.5; done
grep -q listening run/sqlserver.log || { cat run/sqlserver.log; exit 1; }

fastcgi-mono-server4 /applications=/:"$here" /socket=tcp:127.0.0.1:9000 >run/fastcgi.log 2>&1 &
echo $! >run/fastcgi.pid

cat >run/nginx.conf <<CONF
worker_processes 1;
pid $here/run/nginx.pid;
error_log $here/run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $here/run/tmp;
    fastcgi_temp_path $here/run/tmp;
    server {
        listen 127.0.0.1:8080;
        root $here;
        location ~ \.aspx\$ {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$here/run/nginx.conf" -e "$here/run/nginx-error.log"
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/Notify.aspx && break; sleep 0.5; done
echo "Serving http://127.0.0.1:8080/Export.aspx?Channel=Web and http://127.0.0.1:8080/Notify.aspx"
