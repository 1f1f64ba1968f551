#!/usr/bin/env bash
# bash run.sh test   instala lo que falta, prepara la base, compila y corre las pruebas
# bash run.sh start  lo mismo sin pruebas, y sirve http://127.0.0.1:8080/Registracion_webService.asmx
# Ambos inician el sustituto de Email Manager (stubs/emailmanager.py) con la cuenta de src/Web.config,
# y el programa lo alcanza por http_proxy.
set -euo pipefail
cd "$(dirname "$0")"
raiz=$(pwd)
temp=/tmp/peldetra
mkdir -p "$temp"

# Lo que falta en la maquina
if ! type -P mono fastcgi-mono-server4 nginx pg_ctlcluster > /dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light postgresql
fi

# Base de datos: rol, base y tablas, si no estan
service postgresql start
sql() { runuser -u postgres -- psql -tAc "$1"; }
sql "select 1 from pg_roles where rolname = 'peldetra'" | grep -q 1 || sql "create role peldetra login password 'peldetra'"
sql "select 1 from pg_database where datname = 'peldetra'" | grep -q 1 || sql "create database peldetra owner peldetra"
PGPASSWORD=peldetra PGOPTIONS='--client-min-messages=warning' psql -q -h 127.0.0.1 -U peldetra -d peldetra -f db/schema.sql

cuenta=$(for k in Dominio Usuario Password; do sed -n "s/.*key=\"$k\" value=\"\([^\"]*\)\".*/\1/p" src/Web.config; done)

case "${1:-}" in
test)
    python3 stubs/emailmanager.py 8091 $cuenta 2> "$temp/emailmanager-test.log" &
    trap "kill $!" EXIT
    dotnet build tests
    http_proxy=http://127.0.0.1:8091 dotnet test tests --no-build
    ;;
start)
    dotnet build src
    for f in "$temp"/*.pid; do [ -f "$f" ] && kill "$(cat "$f")" 2> /dev/null; rm -f "$f"; done
    nohup python3 stubs/emailmanager.py 8081 $cuenta > "$temp/emailmanager.log" 2>&1 &
    echo $! > "$temp/emailmanager.pid"
    http_proxy=http://127.0.0.1:8081 nohup fastcgi-mono-server4 /applications=/:"$raiz/src" /socket=tcp:127.0.0.1:9000 > "$temp/fastcgi.log" 2>&1 &
    echo $! > "$temp/fastcgi.pid"
    cat > "$temp/nginx.conf" <<EOF
pid $temp/nginx.pid;
error_log $temp/nginx.log;
events {}
http {
    access_log off;
    client_body_temp_path $temp;
    fastcgi_temp_path $temp;
    server {
        listen 127.0.0.1:8080;
        root $raiz/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
EOF
    nginx -c "$temp/nginx.conf"
    echo "http://127.0.0.1:8080/Registracion_webService.asmx"
    ;;
*)
    echo "uso: bash run.sh test|start" >&2
    exit 2
    ;;
esac
