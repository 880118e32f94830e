-- Oracle date arithmetic that orafce leaves out, as the report SQL uses it (e.g. the claim register
-- pivot grid's "x Year y Months z Days" columns):
-- ADD_MONTHS takes any number of months and drops the fraction (orafce has only integer months), so
-- ADD_MONTHS(d, FLOOR(MONTHS_BETWEEN(a, b))) works;
-- TRUNC of an interval gives its whole days.
create or replace function public.add_months(timestamptz, numeric) returns timestamp
    language sql immutable as 'select oracle.add_months($1, trunc($2)::int)';
create or replace function public.trunc(interval) returns numeric
    language sql immutable as 'select trunc(extract(epoch from $1) / 86400)';
-- DATE - DATE is a number of days in Oracle; PostgreSQL gives an interval for TIMESTAMP columns, which a CASE with a
-- number could not take (AssessmentService.GetOfferRateAndJobAge: "... THEN 0 ELSE (TRUNC(SYSDATE)-TRUNC(A.TARGET_DATE)) END").
-- This operator, found before pg_catalog's on the app's search_path, gives the days; orafce's DATE - DATE, which
-- subtracts TIMESTAMPs inside, runs with pg_catalog's (db/setup.sh).
create or replace function public.ora_ts_minus(timestamp, timestamp) returns numeric
    language sql immutable as 'select trim_scale(extract(epoch from pg_catalog.timestamp_mi($1, $2)) / 86400)';
create operator public.- (leftarg = timestamp, rightarg = timestamp, function = public.ora_ts_minus);
