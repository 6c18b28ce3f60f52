#!/usr/bin/env bash
# Creates the galtenix database (or the one GALTENIX_DB names) on localhost from schema.sql,
# functions.sql and seed.sql.
# Idempotent: the login role is created once (its password reset), the database is dropped and
# made again. Run as root (psql runs as the postgres OS user) or as a user that may run psql as
# a superuser. Honours PGPORT.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
cd /   # psql runs as postgres, which may not enter the checkout; files go in on stdin
export PGPORT="${PGPORT:-5432}"
db="${GALTENIX_DB:-galtenix}"
if [ "$(id -u)" = 0 ]; then
  PSQL=(runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 -p "$PGPORT")
else
  PSQL=(psql -X -q -v ON_ERROR_STOP=1 -p "$PGPORT")
fi
"${PSQL[@]}" -d postgres >/dev/null <<SQL
SET client_min_messages = warning;
DO \$\$
BEGIN
  -- the group every program user is in; it gets all rights on the database objects
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'galtenix_users') THEN
    CREATE ROLE galtenix_users NOLOGIN;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'galtenix_admin') THEN
    CREATE ROLE galtenix_admin LOGIN CREATEROLE CREATEDB PASSWORD 'galtenix';
  ELSE
    ALTER ROLE galtenix_admin LOGIN CREATEROLE CREATEDB PASSWORD 'galtenix';
  END IF;
END \$\$;
SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = '$db' AND pid <> pg_backend_pid();
DROP DATABASE IF EXISTS $db;
CREATE DATABASE $db OWNER galtenix_admin;
SQL
for f in schema.sql functions.sql seed.sql; do
  "${PSQL[@]}" -d "$db" -c "SET ROLE galtenix_admin" -f - >/dev/null < "$here/$f"
done
"${PSQL[@]}" -d "$db" <<'SQL'
SET client_min_messages = warning;
GRANT galtenix_users TO galtenix_admin;
GRANT ALL ON ALL TABLES IN SCHEMA public TO galtenix_users;
GRANT ALL ON ALL SEQUENCES IN SCHEMA public TO galtenix_users;
GRANT EXECUTE ON ALL FUNCTIONS IN SCHEMA public TO galtenix_users;
SQL
echo "database $db created on localhost:$PGPORT"
