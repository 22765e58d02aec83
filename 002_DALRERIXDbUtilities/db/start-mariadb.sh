#!/bin/sh
# Starts MariaDB on 127.0.0.1 when it is not running (no systemd needed; run as root) and makes the
# setup user through which the DbUtilities tests load db/gctdatabase_version.sql, the admin user and a row.
set -e
if ! mysqladmin ping >/dev/null 2>&1; then
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &
  i=0
  until mysqladmin ping >/dev/null 2>&1; do
    i=$((i+1)); [ $i -lt 60 ] || { echo "MariaDB did not start" >&2; exit 1; }; sleep 1
  done
fi
mysql -e "CREATE USER IF NOT EXISTS 'syrolin_setup'@'127.0.0.1' IDENTIFIED BY 'syrolin_setup';
GRANT ALL PRIVILEGES ON *.* TO 'syrolin_setup'@'127.0.0.1' WITH GRANT OPTION;"
