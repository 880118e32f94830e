-- Claim processing sheets (Reports/ClaimProcessingSheet, ClaimProcessingSheetTTD): Oracle's DATE - DATE is a number of
-- days, here an interval for TIMESTAMP columns, and the reports add a number to it ("trunc(a.GDH_EXPIRY_DATE) -
-- trunc(a.GDH_COMM_DATE) + 1"). This operator adds a number to an interval as to its number of days (ora_interval_days, 001_compat_ilas_other.sql).
create or replace function public.ora_interval_num_add(interval, numeric) returns numeric
    language sql immutable as 'select trim_scale(public.ora_interval_days($1)) + $2';
do $$
begin
    if not exists (select from pg_operator where oprname = '+' and oprleft = 'interval'::regtype and oprright = 'numeric'::regtype) then
        create operator public.+ (leftarg = interval, rightarg = numeric, function = public.ora_interval_num_add);
    end if;
end $$;
-- They also subtract a number from a character column ("NVL(TC.ISSUE_COUNT-3,0)", ISSUE_COUNT being text): Oracle
-- turns the text into a number, as 000_casts.sql does for + and the comparisons.
create or replace function public.ora_text_num_sub(text, numeric) returns numeric language sql immutable as 'select $1::numeric - $2';
do $$
begin
    if not exists (select from pg_operator where oprname = '-' and oprleft = 'text'::regtype and oprright = 'numeric'::regtype) then
        create operator public.- (leftarg = text, rightarg = numeric, function = public.ora_text_num_sub);
    end if;
end $$;
-- ROUND(d1 - d2) rounds that number of days, as TRUNC(interval) in 000_date_arithmetic.sql.
create or replace function public.round(interval) returns numeric
    language sql immutable as 'select round(public.ora_interval_days($1))';
