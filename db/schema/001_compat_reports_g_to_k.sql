-- Reports Web API (ReportsService.GetLapsedDataQuery): Oracle's DATE - DATE is a number of days, here an interval for
-- TIMESTAMP columns, and the report takes its ABS ("abs((SELECT min(TRUNC(STATUS_DATE)) ...) - trunc(sysdate))"). This
-- ABS gives the number of days (ora_interval_days, 001_compat_ilas_other.sql), as Oracle's.
create or replace function public.abs(interval) returns numeric
    language sql immutable as 'select abs(trim_scale(public.ora_interval_days($1)))';
