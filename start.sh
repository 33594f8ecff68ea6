#!/usr/bin/env bash
# Starts the sites on this machine: the auth site on 127.0.0.1:8080 and the charts site on 127.0.0.1:8081
# (fastcgi-mono-server4 behind nginx),
# with the stand-in token servers at the URLs that the WEBADMIN params give, the gateway stand-in of the trading library
# and the stand-in of its OC session store, OC REST API and cache service, and of the filter-watch engine's FeedCache service.
# Run `bash .ci/run` once before: it installs what is missing, loads db/ and builds out/.
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
RUN=$ROOT/out/run
mkdir -p "$RUN"
service mariadb start >/dev/null 2>&1 || true
mysqladmin ping --wait=30 >/dev/null
# RabbitMQ carries the MSMQ queues of Mono's System.Messaging
rabbitmqctl -q status >/dev/null 2>&1 || rabbitmq-server -detached >/dev/null 2>&1
rabbitmqctl -q await_startup >/dev/null 2>&1 || { sleep 10; rabbitmqctl -q await_startup; }

param() { mysql -N -uroot webadmin -e "SELECT sParamValue FROM tbl_ApplicationParamsAuth WHERE sParamName = '$1'"; }
pkill -f TokenServers.exe 2>/dev/null || true
mono stubs/TokenServers/bin/Debug/net48/TokenServers.exe "$(param VERISIGN_ISSUER_URL)" "$(param ATOM_SERVICE_URL)" >$RUN/tokenservers.log 2>&1 &

# the gateway stand-in reads the trading users' gateway queues (login and orders)
queues=$(mysql -N -r -uroot webadmin -e "SELECT OCMsmqpath FROM tbl_UserInfo UNION SELECT OCTransMsmqpath FROM tbl_UserInfo")
# and, as the RMS server, the RMSQS requests of the trading library's users (the queue the host hands the library)
queues="$queues localhost\\private\$\\rmsqsrequest_trading"
pkill -f Gateway.exe 2>/dev/null || true
mono stubs/Gateway/bin/Debug/net48/Gateway.exe $queues >/dev/null 2>$RUN/gateway.log &

# the stand-in of the OC session store, the OC REST API and the cache service, at the trading params' CACHE_SERVICE_URL
pkill -f Services.exe 2>/dev/null || true
cache=$(mysql -N -r -uroot webadmin -e "SELECT sParamValue FROM tbl_ApplicationParams WHERE nProductId = 1 AND sParamName = 'CACHE_SERVICE_URL'")
mono stubs/Services/bin/Debug/net48/Services.exe "$cache" "$(mysql -N -r -uroot webadmin -e "SELECT OCMsmqpath FROM tbl_UserInfo WHERE sUserId = 'TRADER1'")" \
  >/dev/null 2>$RUN/services.log &

# the stand-in of the filter-watch engine's FeedCache service, at the client endpoint of the example's and the tests' config
pkill -f FeedCache.exe 2>/dev/null || true
mono stubs/FeedCache/bin/Debug/net48/FeedCache.exe http://127.0.0.1:8095/FeedCache >/dev/null 2>$RUN/feedcache.log &

start_site() { # name port fastcgi-port
  pkill -f "fastcgi-mono-server4.*tcp:127.0.0.1:$3" 2>/dev/null || true
  (cd "$ROOT/out/$1" && exec fastcgi-mono-server4 /applications=/:$ROOT/out/$1/ /socket=tcp:127.0.0.1:$3 /logfile=$RUN/$1-fastcgi.log >$RUN/$1-mono.log 2>&1) &
  cat >>"$RUN/nginx.conf" <<CONF
  server {
    listen 127.0.0.1:$2;
    root $ROOT/out/$1;
    location / {
      fastcgi_pass 127.0.0.1:$3;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
CONF
}

cat >"$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi;
  scgi_temp_path $RUN/scgi;
CONF
start_site auth 8080 9000
start_site charts 8081 9001
echo "}" >>"$RUN/nginx.conf"
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null && sleep 1
nginx -c "$RUN/nginx.conf" >$RUN/nginx.log 2>&1 &
sleep 2
echo "auth site: http://127.0.0.1:8080/Service.asmx, charts site: http://127.0.0.1:8081/Charts.aspx"
