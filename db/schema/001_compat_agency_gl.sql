-- Agency management, group life and general ledger: what their Oracle SQL needs from PostgreSQL.
-- Oracle multiplies a character value by a number by turning it into a number (VoucherEntryService.GetLookUp
-- orders by VOUCHER_NO *1): text * numeric, as 000_casts.sql does for + and the comparisons.
create or replace function public.ora_text_num_mul(text, numeric) returns numeric language sql immutable as 'select $1::numeric * $2';
do $$ begin
    if not exists (select from pg_operator where oprname = '*' and oprleft = 'text'::regtype and oprright = 'numeric'::regtype) then
        create operator public.* (leftarg = text, rightarg = numeric, function = public.ora_text_num_mul);
    end if;
end $$;

-- TO_DATE of a value that is already a date, with a format (AgentSetupService.GetAgentHierarchy:
-- TO_DATE(AGHT.CREATION_DATE, 'DD-Mon-RR HH:MI:SS AM')): Oracle turns the date into text by the session's date
-- format (DD-MON-RR, no time) and reads it back, which gives the day.
create or replace function public.to_date(p_value pg_catalog.timestamp, p_format text) returns timestamp(0)
    language sql immutable as 'select date_trunc(''day'', p_value)::timestamp(0)';
create or replace function public.to_date(p_value pg_catalog.date, p_format text) returns timestamp(0)
    language sql immutable as 'select p_value::timestamp(0)';

-- Oracle compares a character value with a date by reading the text as a date (GroupLifePivotGrid:
-- TO_CHAR(ib.POST_DATE,'dd-Mon-yyyy') BETWEEN TO_DATE(..) AND TO_DATE(..)): text against date and timestamp.
do $$
declare
    t text;
    op record;
begin
    foreach t in array array['date', 'timestamp'] loop
        for op in select * from (values ('=', 'eq'), ('<>', 'ne'), ('<', 'lt'), ('<=', 'le'), ('>', 'gt'), ('>=', 'ge')) v(sym, nm) loop
            execute format('create or replace function public.ora_text_%s_%s(text, %s) returns boolean language sql immutable as ''select $1::%s %s $2''',
                t, op.nm, t, t, op.sym);
            if not exists (select from pg_operator where oprname = op.sym and oprleft = 'text'::regtype and oprright = t::regtype) then
                execute format('create operator public.%s (leftarg = text, rightarg = %s, function = public.ora_text_%s_%s)', op.sym, t, t, op.nm);
            end if;
        end loop;
    end loop;
end $$;
