#!/bin/bash
# Starts PostgreSQL 15 (the Oracle stand-in) and makes the app's database when missing:
# role and database welnelix (password welnelix), the orafce extension, the Oracle-like search_path,
# then db/schema/*.sql in name order, db/seed.sql, db/seed/*.sql (each area's applications and menus), and db/SeedAdmin (sets the admin's password through
# the project's own code). A finished load leaves the table setup_marker; without it the database is
# made anew. Idempotent; run as root.
#   db/setup.sh            create/load when missing, else leave the data as it is
#   db/setup.sh --reset    drop the database and load it anew (also: WELNELIX_DB_RESET=1)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
reset=${WELNELIX_DB_RESET:-0}
for arg in "$@"; do
  case "$arg" in
    --reset) reset=1 ;;
    *) echo "usage: $0 [--reset]" >&2; exit 2 ;;
  esac
done

# psql as the postgres superuser, stopping at the first SQL error
pg() { (cd / && runuser -u postgres -- env PGOPTIONS='-c client_min_messages=warning' psql -X -q -v ON_ERROR_STOP=1 "$@"); }

if [ ! -f /usr/share/postgresql/15/extension/orafce.control ]; then
  echo "setup.sh: orafce is missing: apt-get install postgresql-15 postgresql-15-orafce" >&2
  exit 1
fi

# 1. the cluster
if ! pg_lsclusters -h | awk '$1 == "15" && $2 == "main" { print $4 }' | grep -q online; then
  pg_ctlcluster 15 main start
fi
for _ in $(seq 30); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done
pg_isready -q -h 127.0.0.1 -p 5432 || { echo "setup.sh: PostgreSQL does not answer on 127.0.0.1:5432" >&2; exit 1; }

# 2. the role
pg -d postgres <<'SQL'
do $$ begin
  if not exists (select from pg_roles where rolname = 'welnelix') then
    create role welnelix login password 'welnelix';
  end if;
end $$;
alter role welnelix login password 'welnelix';
SQL

# 3. the database: anew on --reset, or when an earlier load did not finish (no marker)
db_exists() { [ "$(pg -d postgres -Atc "select 1 from pg_database where datname = 'welnelix'")" = 1 ]; }
if db_exists; then
  if [ "$reset" = 1 ]; then
    echo "setup.sh: dropping database welnelix (--reset)"
    pg -d postgres -c "drop database welnelix with (force)"
  elif [ "$(pg -d welnelix -Atc "select to_regclass('public.setup_marker') is not null")" != t ]; then
    echo "setup.sh: database welnelix has no finished load (no setup_marker): making it anew"
    pg -d postgres -c "drop database welnelix with (force)"
  else
    echo "setup.sh: database welnelix is loaded"
  fi
fi
fresh=0
if ! db_exists; then
  pg -d postgres -c "create database welnelix owner welnelix"
  fresh=1
fi
pg -d welnelix -c "create extension if not exists orafce" \
   -c "alter function oracle.subtract(oracle.date, oracle.date) set search_path = pg_catalog"  # keeps its interval (000_date_arithmetic.sql)
pg -d postgres -c "alter database welnelix set search_path = oracle, public, pg_catalog" \
               -c "alter role welnelix set search_path = oracle, public, pg_catalog"

[ "$fresh" = 1 ] || exit 0

# 4. schema and seed, in one transaction, as the owner role
echo "setup.sh: loading db/schema/*.sql and db/seed.sql"
log=$(mktemp)
trap 'rm -f "$log"' EXIT
{
  echo "set role welnelix;"
  # new tables go to the first schema of the path: public (the app's path puts oracle first)
  echo "set search_path = public, oracle, pg_catalog;"
  for f in $(cd "$here/schema" && LC_ALL=C ls -- *.sql); do
    echo "\\echo schema/$f"
    cat "$here/schema/$f"
    echo
  done
  echo "\\echo seed.sql"
  cat "$here/seed.sql"
  for f in $(cd "$here/seed" && LC_ALL=C ls -- *.sql); do
    echo "\\echo seed/$f"
    cat "$here/seed/$f"
    echo
  done
} | pg -d welnelix --single-transaction > "$log" || {
  echo "setup.sh: load failed in db/$(tail -n 1 "$log") (nothing of it was kept)" >&2; exit 1; }

# 5. the admin's password, through the project's UserService (builds the project if needed)
seed="$here/SeedAdmin"
exe="$seed/bin/SeedAdmin.exe"
dotnet build "$seed/SeedAdmin.csproj" -v q -clp:NoSummary -nologo > "$log" || {
  cat "$log" >&2; echo "setup.sh: building db/SeedAdmin failed" >&2; exit 1; }
mono "$exe"

# 6. done
pg -d welnelix -c "set role welnelix" -c "create table public.setup_marker (loaded_at timestamp(0) default localtimestamp(0))" \
   -c "insert into public.setup_marker default values"
echo "setup.sh: database welnelix ready (sign in as admin / Admin@12345)"
