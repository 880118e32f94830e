-- Individual life (inquiries and processes): Oracle's DATE - DATE is a number of days, here an interval when
-- one side is a TIMESTAMP column; the renewal inquiry compares it with 0 ("(to_date(..) - DUE_DATE) < 0").
-- These operators compare an interval with a number of days.
create or replace function public.ora_interval_days(interval) returns numeric
    language sql immutable as 'select extract(epoch from $1) / 86400';
do $$
declare op record;
begin
    for op in select * from (values ('<', 'lt'), ('<=', 'le'), ('>', 'gt'), ('>=', 'ge'), ('=', 'eq'), ('<>', 'ne')) v(sym, nm) loop
        execute format('create or replace function public.ora_interval_num_%s(interval, numeric) returns boolean language sql immutable as %L',
            op.nm, 'select public.ora_interval_days($1) ' || op.sym || ' $2');
        if not exists (select from pg_operator where oprname = op.sym and oprleft = 'interval'::regtype and oprright = 'numeric'::regtype) then
            execute format('create operator public.%s (leftarg = interval, rightarg = numeric, function = public.ora_interval_num_%s)', op.sym, op.nm);
        end if;
    end loop;
end $$;
-- TO_DATE(..) - a TIMESTAMP column (and the reverse) is a number of days, as Oracle's DATE - DATE, so that
-- "CASE WHEN (to_date(..) - DUE_DATE) < 0 THEN 0 ELSE (to_date(..) - DUE_DATE) END" has one type.
create or replace function public.ora_date_ts_minus(oracle.date, timestamp) returns numeric
    language sql immutable as 'select trim_scale(extract(epoch from pg_catalog.timestamp_mi($1::timestamp, $2)) / 86400)';
create or replace function public.ora_ts_date_minus(timestamp, oracle.date) returns numeric
    language sql immutable as 'select trim_scale(extract(epoch from pg_catalog.timestamp_mi($1, $2::timestamp)) / 86400)';
do $$
begin
    if not exists (select from pg_operator where oprname = '-' and oprleft = 'oracle.date'::regtype and oprright = 'timestamp'::regtype) then
        create operator public.- (leftarg = oracle.date, rightarg = timestamp, function = public.ora_date_ts_minus);
    end if;
    if not exists (select from pg_operator where oprname = '-' and oprleft = 'timestamp'::regtype and oprright = 'oracle.date'::regtype) then
        create operator public.- (leftarg = timestamp, rightarg = oracle.date, function = public.ora_ts_date_minus);
    end if;
end $$;
