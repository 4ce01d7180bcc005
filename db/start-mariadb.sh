#!/usr/bin/env bash
# Installs MariaDB where it is missing, starts it on 127.0.0.1 with its own data folder when none
# answers there, creates the telnotra database and its user, and loads db/telnotra.sql.
set -euo pipefail

here=$(cd "$(dirname "$0")" && pwd)
port=3306
dir=/var/tmp/telnotra-mariadb
sock=$dir/mysqld.sock

if ! command -v mariadbd >/dev/null && [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
export PATH=$PATH:/usr/sbin

if ! mariadb-admin --protocol=tcp -h 127.0.0.1 -P "$port" ping >/dev/null 2>&1; then
    mkdir -p "$dir"
    if [ ! -d "$dir/data/mysql" ]; then
        mariadb-install-db --no-defaults --user=root --datadir="$dir/data" >"$dir/install.log"
    fi
    nohup mariadbd --no-defaults --user=root --datadir="$dir/data" --socket="$sock" \
        --pid-file="$dir/mysqld.pid" --bind-address=127.0.0.1 --port="$port" \
        >"$dir/mysqld.log" 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --protocol=tcp -h 127.0.0.1 -P "$port" ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

client=(mariadb -u root)
[ -S "$sock" ] && client+=(--socket="$sock")
"${client[@]}" <<SQL
CREATE DATABASE IF NOT EXISTS telnotra;
CREATE USER IF NOT EXISTS 'telnotra'@'127.0.0.1' IDENTIFIED BY 'telnotra';
CREATE USER IF NOT EXISTS 'telnotra'@'localhost' IDENTIFIED BY 'telnotra';
GRANT ALL ON telnotra.* TO 'telnotra'@'127.0.0.1', 'telnotra'@'localhost';
SQL
"${client[@]}" telnotra <"$here/telnotra.sql"
echo "MariaDB answers on 127.0.0.1:$port, database telnotra loaded."
