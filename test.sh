#!/usr/bin/env bash
# Installs what is missing from Debian, starts MariaDB and RabbitMQ, loads db/, builds, starts the sites and runs every test.
set -e
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
need=""
for p in mono-complete mono-fastcgi-server4 nginx-light mariadb-server rabbitmq-server; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  apt-get install -y -qq $need >/dev/null
fi
service mariadb start >/dev/null 2>&1 || true
mysqladmin ping --wait=30 >/dev/null
for f in db/*.sql; do mysql -uroot < "$f"; done
dotnet build BackEnd.sln -nologo -v q
bash start.sh
set +e
dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj --no-build -nologo 2>&1 | tee out/run/test.log
rc=${PIPESTATUS[0]}
pkill -f fastcgi-mono-server4 || true
pkill -f TokenServers.exe || true
pkill -f Gateway.exe || true
pkill -f Services.exe || true
pkill -f FeedCache.exe || true
[ -f out/run/nginx.pid ] && kill "$(cat out/run/nginx.pid)" || true
set -e
passed=$(grep -oE 'Passed: +[0-9]+' out/run/test.log | tail -1 | grep -oE '[0-9]+' || echo 0)
failed=$(grep -oE 'Failed: +[0-9]+' out/run/test.log | tail -1 | grep -oE '[0-9]+' || echo 0)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $rc
