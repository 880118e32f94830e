-- get_mortality_chart_p(p_org_id, p_type, prc): a mortality chart, the rate per age and year.
-- Caller PMDService.GetMortalityChart (api/PMD/GetMortalityChart?org=&chart_type=), which returns
-- the rows of the cursor prc as they are. The code keeps two charts:
--   MORTALITY_RATE (YEAR, AGE, RATE; the Mortality setup screen, one chart for all orgs) and
--   TK_MORTALITY_RATE_REINSURER_T (ORG_ID, M_YEAR, M_AGE, M_RATE; the reinsurer's chart per org).
-- p_type picks the chart: a type starting with 'R' (R, RI, REINSURER, ...) gives the org's
-- reinsurer chart, any other type the company chart. Columns YEAR, AGE, RATE, by year and age.
create or replace procedure public.get_mortality_chart_p(
    p_org_id  numeric,
    p_type    varchar,
    inout prc refcursor)
language plpgsql
set search_path = public, pg_catalog
as $$
begin
    if upper(coalesce(p_type, '')) like 'R%' then
        open prc for
            select m_year as year, m_age as age, m_rate as rate
            from tk_mortality_rate_reinsurer_t
            where org_id::text = p_org_id::text
            order by nullif(m_year::text, '')::numeric, nullif(m_age::text, '')::numeric;
    else
        open prc for
            select year, age, rate
            from mortality_rate
            order by nullif(year::text, '')::numeric, nullif(age::text, '')::numeric;
    end if;
end
$$;
