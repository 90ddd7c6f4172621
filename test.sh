#!/bin/bash
set -e
if [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb -e "DROP DATABASE IF EXISTS cs; CREATE DATABASE cs; GRANT ALL ON cs.* TO cs@localhost IDENTIFIED BY 'cs';"
mariadb cs < src/CSLoader/schema.sql
dotnet test tests/CSLoader.Tests
