#!/usr/bin/env bash
# Installs MariaDB when missing, starts it when not running, and creates the database dbo, its
# user and its tables when missing, with the settings rows. Existing data is left alone.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server
fi
if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    service mariadb start
fi
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS dbo CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'solrera'@'localhost' IDENTIFIED BY 'solrera';
GRANT ALL ON dbo.* TO 'solrera'@'localhost';
SQL
mariadb dbo < schema.sql
mariadb dbo < settings.sql
