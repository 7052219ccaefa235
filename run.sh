#!/usr/bin/env bash
# Builds and starts the module: the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1:1433 with a
# fresh database made from db/schema.sql, fastcgi-mono-server4 serving src/ at /myAccount, and nginx
# on 127.0.0.1:8080. It ends only the processes that it started.
#   ./run.sh         start, print the URL, stop all three on Ctrl-C
#   ./run.sh test    start, run the tests against the site, stop
set -e
cd "$(dirname "$0")"
top=$(pwd)
dotnet build BralaRia.slnx -nologo -v q
rm -rf run && mkdir run
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait' EXIT
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 127.0.0.1 1433 run/myAccount.db db/schema.sql > run/sqlserver.log 2>&1 &
pids+=($!)
fastcgi-mono-server4 /applications=/myAccount:"$top"/src/ /socket=tcp:127.0.0.1:9000 > run/fastcgi.log 2>&1 &
pids+=($!)
nginx -p "$top/" -c nginx.conf -e run/nginx-error.log &
pids+=($!)
for i in $(seq 120); do
    curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/myAccount/index.aspx | grep -q 302 && break
    sleep 1
done
echo "myAccount is at http://127.0.0.1:8080/myAccount/index.aspx?siteid=1000&classid=101&sid=sid1002"
if [ "$1" = test ]; then
    dotnet test tests/BralaRia.Tests.csproj --no-build
else
    wait
fi
