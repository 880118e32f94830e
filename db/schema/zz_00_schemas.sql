-- Schemas the routines below live in. HCM.<NAME> calls (payroll, attendance, calendar) map to
-- routines of schema hcm; the other routines are called without a schema and live in public.
create schema if not exists hcm;

-- zz_has_column(table, column): whether a table of schema public or hcm has the column. The
-- routines use it to fill the optional "who" columns (CREATED_BY, CREATION_DATE, ...) only where
-- a table has them.
create or replace function public.zz_has_column(p_table text, p_column text)
returns boolean
language sql stable
as $$
    select exists (select 1 from information_schema.columns
                   where table_schema in ('public', 'hcm')
                     and table_name = lower(p_table) and column_name = lower(p_column))
$$;
