#!/usr/bin/env bash
# Starts the SQL Server STAND-IN (SqlServerStandIn.cs) and what it needs. Run as root.
# 1. Starts Debian's PostgreSQL 15 cluster.
# 2. Creates or updates the login of src/App.config (user, password) as a PostgreSQL superuser,
#    as SQL Server's sa is.
# 3. Makes the views sys.databases and sys.master_files that DbBuilder queries, in postgres (the
#    stand-in's master) and in template1, so that every database created later has them.
#    The SQL Server collations that src/LocaleToCollation.xml names are made there too, as copies
#    of PostgreSQL's "C" collation under the lower-case name that an unquoted COLLATE clause uses.
# 4. Builds the stand-in and starts it in the background on 127.0.0.1, port 1433 or $1.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-1433}
value() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$here/../src/App.config"; }

pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
cd /tmp
export PGOPTIONS="-c client_min_messages=warning"
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 -v user="$(value user)" -v password="$(value password)" <<'SQL'
SELECT format('CREATE ROLE %I', :'user') WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = :'user') \gexec
SELECT format('ALTER ROLE %I LOGIN SUPERUSER PASSWORD %L', :'user', :'password') \gexec
SQL
collations=$(sed -n 's/.* sc="\([A-Za-z0-9_]*\)".*/\1/p' "$here/../src/LocaleToCollation.xml" | sort -u | tr '\n' ' ')
for db in postgres template1; do
  runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 -d "$db" -v collations="$collations" <<'SQL'
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.databases AS
  SELECT CASE datname WHEN 'postgres' THEN 'master' ELSE datname::text END AS name
  FROM pg_database WHERE NOT datistemplate;
CREATE OR REPLACE VIEW sys.master_files AS
  SELECT 'master'::text AS name, current_setting('data_directory') || '/PG_VERSION' AS physical_name;
SELECT format('CREATE COLLATION IF NOT EXISTS %I FROM "C"', lower(c))
  FROM unnest(string_to_array(:'collations', ' ')) AS c WHERE c <> '' \gexec
SQL
done

dotnet build "$here/SqlServerStandIn.csproj" -c Release -o "$here/bin/standin" -nologo -v q
pkill -f "SqlServerStandIn.dll $port" || true
nohup dotnet "$here/bin/standin/SqlServerStandIn.dll" "$port" > "$here/bin/standin.log" 2>&1 &
for _ in $(seq 100); do
  (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && exit 0
  sleep 0.2
done
echo "the SQL Server stand-in did not start; see $here/bin/standin.log" >&2
exit 1
