-- Oracle date arithmetic that orafce leaves out, as the report SQL uses it (e.g. the claim register
-- pivot grid's "x Year y Months z Days" columns):
-- ADD_MONTHS takes any number of months and drops the fraction (orafce has only integer months), so
-- ADD_MONTHS(d, FLOOR(MONTHS_BETWEEN(a, b))) works;
-- DATE - DATE is a number of days in Oracle but an interval for TIMESTAMP columns here, so
-- TRUNC(d1 - d2) gives the whole days of that interval.
create or replace function public.add_months(timestamptz, numeric) returns timestamp
    language sql immutable as 'select oracle.add_months($1, trunc($2)::int)';
create or replace function public.trunc(interval) returns numeric
    language sql immutable as 'select trunc(extract(epoch from $1) / 86400)';
