-- Proposal report GBA (Reports/ProposalReportGBA): Oracle sums a character column as numbers
-- ("sum(NVL(trim(b.CURRENT_YEAR_VALUE),0))", CURRENT_YEAR_VALUE being text); PostgreSQL has no sum(text).
-- This aggregate reads each value as a number, '' and NULL being left out as Oracle does.
create or replace function public.ora_text_sum_step(numeric, text) returns numeric
    language sql immutable as 'select case when nullif(trim($2), '''') is null then $1 else coalesce($1, 0) + trim($2)::numeric end';
do $$
begin
    if not exists (select from pg_proc where proname = 'sum' and pronamespace = 'public'::regnamespace
                   and proargtypes = array['text'::regtype]::oidvector) then
        create aggregate public.sum(text) (sfunc = public.ora_text_sum_step, stype = numeric);
    end if;
end $$;
