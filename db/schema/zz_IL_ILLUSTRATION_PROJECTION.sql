-- il_illustration_projection(...): the month-by-month projection of a unit-linked takaful plan,
-- shared by GENERATE_IL_DETAIL_MONTHLY_P, GENERATE_IL_DETAIL_POS_P, GENERATE_IL_DETAIL_NEW_P and
-- GOAL_SEEK_CALCULATOR_P (the code calls those; this one is their common part).
-- Inputs: the product (org, main / sub product), the date whose rates apply, the life (age,
-- gender), the policy and payment terms in years, the payment mode (A annual, H half-yearly,
-- Q quarterly, M monthly, S single), the annual basic contribution, the sum covered and the
-- top-ups by policy year (p_topups[year], paid in the year's first month).
-- The product's rates: ILAS_SUB_PROD_RATES_SETUP_T for the plan's basic benefit
-- (GLAS_SUB_PROD_BENEFIT_MAP_T MAPPING_TYPE 'B'), by RATE_TYPE_ID and policy year (POLICY_TERM),
-- in force on the rate date: 1 allocation + 2 bonus allocation (fractions; a value above 1.5 is
-- read as a percentage; none set: 100%), 21 admin charge (an amount per month), 22 investment
-- management charge (yearly rate, a value of 1 or more read as a percentage), 16 surrender charge
-- (the year's rate); a year without its own rate takes the last year set (the surrender charge:
-- none). The mortality rate (GLAS_SUB_PROD_MORT_RT_T M_RATE per unit of cover a year) of the
-- attained age and gender. The three growth rates of TK_NOMINAL_RATE_SETUP_T in force (lowest
-- first: scenarios 1, 2, 3, in percent a year); the lowest inflation rate of
-- TK_INFLATION_RATE_SETUP_T; the sub product's OFFER_SPREAD_RATE (bid/offer spread).
-- Each month, per scenario: the allocated contribution less the spread is invested; the cover
-- charge (sum at risk = cover - fund, times the mortality rate / 12) and the admin charge are
-- taken; the fund grows at the scenario's rate; the management charge is taken. Top-ups go to a
-- separate fund the same way without cover or admin charges. Contributions and top-ups are also
-- discounted at the inflation rate to the start (INFLATION_ACCUMULATED_CONTRI and the TOPUP_
-- inflation columns). Rows are returned for every month of the policy term.
create or replace function public.il_illustration_projection(
    p_org_id              numeric,
    p_main_product_code   varchar,
    p_sub_product_code    varchar,
    p_rate_date           date,
    p_age                 numeric,
    p_gender              varchar,
    p_policy_term         int,
    p_payment_term        int,
    p_payment_mode        varchar,
    p_annual_contribution numeric,
    p_sum_assured         numeric,
    p_topups              numeric[] default '{}')
returns table (
    policy_year int, policy_month int, effective_age numeric, sum_assured numeric,
    basic_contribution numeric, allocation_percentage numeric, allocation_contribution numeric,
    bid_offer numeric, invested_contribution numeric, mortality_rate1 numeric, admin_charges numeric,
    surrender_charge_rate numeric,
    sum_assured_at_risk1 numeric, sum_assured_at_risk2 numeric, sum_assured_at_risk3 numeric,
    mortality_charges1 numeric, mortality_charges2 numeric, mortality_charges3 numeric,
    investment_income1 numeric, investment_income2 numeric, investment_income3 numeric,
    im_charges1 numeric, im_charges2 numeric, im_charges3 numeric,
    cash_value1 numeric, cash_value2 numeric, cash_value3 numeric,
    topup_contributon numeric, topup_cumulative numeric, topup_allocation_contribution numeric,
    topup_bid_offer numeric,
    topup_net_investment1 numeric, topup_net_investment2 numeric, topup_net_investment3 numeric,
    topup_investment_income1 numeric, topup_investment_income2 numeric, topup_investment_income3 numeric,
    topup_im_charges1 numeric, topup_im_charges2 numeric, topup_im_charges3 numeric,
    topup_cash_value1 numeric, topup_cash_value2 numeric, topup_cash_value3 numeric,
    inflation_accumulated_contri numeric, topup_inflation_adj_contri numeric,
    topup_inflation_accumu_contri numeric)
language plpgsql stable
set search_path = public, pg_catalog
as $$
#variable_conflict use_column
declare
    v_term    int := greatest(coalesce(p_policy_term, 0), 0);
    v_payterm int := coalesce(nullif(p_payment_term, 0), p_policy_term, 0);
    v_mode    text := upper(coalesce(nullif(trim(p_payment_mode), ''), 'A'));
    v_n       int;
    v_benefit text;
    v_spread  numeric;
    v_infl    numeric;
    v_growth  numeric[];
    g         numeric[] := array[0, 0, 0];
    alloc     numeric[] := '{}';
    admin     numeric[] := '{}';
    imc       numeric[] := '{}';
    sc        numeric[] := '{}';
    mort      numeric[] := '{}';
    fund      numeric[] := array[0, 0, 0];
    tfund     numeric[] := array[0, 0, 0];
    sar       numeric[] := array[0, 0, 0];
    mc        numeric[] := array[0, 0, 0];
    inc       numeric[] := array[0, 0, 0];
    imcv      numeric[] := array[0, 0, 0];
    tinc      numeric[] := array[0, 0, 0];
    timc      numeric[] := array[0, 0, 0];
    v_contrib numeric;
    v_alloc   numeric;
    v_invest  numeric;
    v_topup   numeric;
    v_tcum    numeric := 0;
    v_infacc  numeric := 0;
    v_tinfacc numeric := 0;
    v_pv      numeric;
    y int; pm int; k int;
    r numeric; r2 numeric;
begin
    v_n := case v_mode when 'M' then 12 when 'Q' then 4 when 'H' then 2 else 1 end;

    select m.benefit_code::text into v_benefit
    from glas_sub_prod_benefit_map_t m
    where m.org_id::text = p_org_id::text and m.main_product_code::text = p_main_product_code::text
      and m.sub_product_code::text = p_sub_product_code::text and m.mapping_type = 'B'
    limit 1;

    select nullif(nullif(sp.offer_spread_rate::text, '')::numeric, 0) into v_spread
    from glas_sub_product_setup_t sp
    where sp.org_id::text = p_org_id::text and sp.main_product_code::text = p_main_product_code::text
      and sp.sub_product_code::text = p_sub_product_code::text
    limit 1;
    v_spread := coalesce(case when v_spread > 1 then v_spread / 100 else v_spread end, 0);

    select array_agg(nullif(n.rate::text, '')::numeric order by nullif(n.rate::text, '')::numeric) into v_growth
    from tk_nominal_rate_setup_t n
    where n.org_id::text = p_org_id::text
      and p_rate_date between coalesce(n.effective_start_date::date, '-infinity'::date)
                          and coalesce(n.effective_end_date::date, 'infinity'::date);
    if v_growth is null then
        select array_agg(nullif(n.rate::text, '')::numeric order by nullif(n.rate::text, '')::numeric) into v_growth
        from tk_nominal_rate_setup_t n where n.org_id::text = p_org_id::text and n.effective_end_date is null;
    end if;
    if v_growth is not null then
        g := array[v_growth[1], v_growth[least(2, cardinality(v_growth))], v_growth[least(3, cardinality(v_growth))]];
    end if;
    for k in 1..3 loop
        g[k] := round(power(1 + coalesce(g[k], 0) / 100, 1.0 / 12) - 1, 12);   -- monthly growth
    end loop;

    select min(nullif(i.rate::text, '')::numeric) into v_infl
    from tk_inflation_rate_setup_t i
    where i.org_id::text = p_org_id::text
      and p_rate_date between coalesce(i.effective_start_date::date, '-infinity'::date)
                          and coalesce(i.effective_end_date::date, 'infinity'::date);
    v_infl := coalesce(v_infl, 0);

    for y in 1..v_term loop
        -- allocation (base + bonus), admin, management and surrender charges of the year
        select nullif(rs.rate::text, '')::numeric into r from ilas_sub_prod_rates_setup_t rs
        where rs.org_id::text = p_org_id::text and rs.main_product_code::text = p_main_product_code::text
          and rs.sub_product_code::text = p_sub_product_code::text
          and (v_benefit is null or rs.benefit_code::text = v_benefit::text)
          and rs.rate_type_id::text = '1' and nullif(rs.policy_term::text, '')::numeric <= y
          and p_rate_date between coalesce(rs.effective_start_date::date, '-infinity'::date)
                              and coalesce(rs.effective_end_date::date, 'infinity'::date)
        order by nullif(rs.policy_term::text, '')::numeric desc limit 1;
        select nullif(rs.rate::text, '')::numeric into r2 from ilas_sub_prod_rates_setup_t rs
        where rs.org_id::text = p_org_id::text and rs.main_product_code::text = p_main_product_code::text
          and rs.sub_product_code::text = p_sub_product_code::text
          and (v_benefit is null or rs.benefit_code::text = v_benefit::text)
          and rs.rate_type_id::text = '2' and nullif(rs.policy_term::text, '')::numeric = y
          and p_rate_date between coalesce(rs.effective_start_date::date, '-infinity'::date)
                              and coalesce(rs.effective_end_date::date, 'infinity'::date)
        limit 1;
        r := case when r is null then 1 when r > 1.5 then r / 100 else r end;
        r2 := case when r2 is null then 0 when r2 > 1.5 then r2 / 100 else r2 end;
        alloc[y] := r + r2;

        select nullif(rs.rate::text, '')::numeric into r from ilas_sub_prod_rates_setup_t rs
        where rs.org_id::text = p_org_id::text and rs.main_product_code::text = p_main_product_code::text
          and rs.sub_product_code::text = p_sub_product_code::text
          and (v_benefit is null or rs.benefit_code::text = v_benefit::text)
          and rs.rate_type_id::text = '21' and nullif(rs.policy_term::text, '')::numeric <= y
          and p_rate_date between coalesce(rs.effective_start_date::date, '-infinity'::date)
                              and coalesce(rs.effective_end_date::date, 'infinity'::date)
        order by nullif(rs.policy_term::text, '')::numeric desc limit 1;
        admin[y] := coalesce(r, 0);

        select nullif(rs.rate::text, '')::numeric into r from ilas_sub_prod_rates_setup_t rs
        where rs.org_id::text = p_org_id::text and rs.main_product_code::text = p_main_product_code::text
          and rs.sub_product_code::text = p_sub_product_code::text
          and (v_benefit is null or rs.benefit_code::text = v_benefit::text)
          and rs.rate_type_id::text = '22' and nullif(rs.policy_term::text, '')::numeric <= y
          and p_rate_date between coalesce(rs.effective_start_date::date, '-infinity'::date)
                              and coalesce(rs.effective_end_date::date, 'infinity'::date)
        order by nullif(rs.policy_term::text, '')::numeric desc limit 1;
        imc[y] := case when r is null then 0 when r >= 1 then r / 100 else r end;

        select nullif(rs.rate::text, '')::numeric into r from ilas_sub_prod_rates_setup_t rs
        where rs.org_id::text = p_org_id::text and rs.main_product_code::text = p_main_product_code::text
          and rs.sub_product_code::text = p_sub_product_code::text
          and (v_benefit is null or rs.benefit_code::text = v_benefit::text)
          and rs.rate_type_id::text = '16' and nullif(rs.policy_term::text, '')::numeric = y
          and p_rate_date between coalesce(rs.effective_start_date::date, '-infinity'::date)
                              and coalesce(rs.effective_end_date::date, 'infinity'::date)
        limit 1;
        sc[y] := case when r is null then 0 when r > 1 then r / 100 else r end;

        -- cover charge rate of the attained age
        select nullif(mr.m_rate::text, '')::numeric into r from glas_sub_prod_mort_rt_t mr
        where mr.org_id::text = p_org_id::text and mr.main_product_code::text = p_main_product_code::text
          and mr.sub_product_code::text = p_sub_product_code::text
          and (v_benefit is null or mr.benefit_code::text = v_benefit::text)
          and nullif(mr.m_age::text, '')::numeric = p_age + y - 1
          and (mr.gender is null or upper(mr.gender::text) = upper(coalesce(p_gender, mr.gender::text)))
          and mr.m_rate is not null
        order by (nullif(mr.m_year::text, '')::numeric = y) desc, nullif(mr.m_year::text, '')::numeric
        limit 1;
        mort[y] := coalesce(r, 0);
    end loop;

    for y in 1..v_term loop
        for pm in 1..12 loop
            v_contrib := case
                when v_mode = 'S' then case when y = 1 and pm = 1 then p_annual_contribution else 0 end
                when y <= v_payterm and (pm - 1) % (12 / v_n) = 0 then round(p_annual_contribution / v_n, 6)
                else 0 end;
            v_contrib := coalesce(v_contrib, 0);
            v_alloc := v_contrib * alloc[y];
            v_invest := v_alloc * (1 - v_spread);
            v_topup := case when pm = 1 and y <= coalesce(cardinality(p_topups), 0) then coalesce(p_topups[y], 0) else 0 end;
            v_tcum := v_tcum + v_topup;
            v_pv := round(1 / power(1 + v_infl / 100, ((y - 1) * 12 + pm - 1) / 12.0), 12);
            v_infacc := round(v_infacc + v_contrib * v_pv, 10);
            v_tinfacc := round(v_tinfacc + v_topup * v_pv, 10);
            for k in 1..3 loop
                fund[k] := fund[k] + v_invest;
                sar[k] := greatest(coalesce(p_sum_assured, 0) - fund[k], 0);
                mc[k] := round(sar[k] * mort[y] / 12, 10);
                fund[k] := fund[k] - mc[k] - admin[y];
                inc[k] := round(fund[k] * g[k], 10);
                fund[k] := fund[k] + inc[k];
                imcv[k] := round(fund[k] * imc[y] / 12, 10);
                fund[k] := fund[k] - imcv[k];

                tfund[k] := tfund[k] + v_topup * (1 - v_spread);
                tinc[k] := round(tfund[k] * g[k], 10);
                tfund[k] := tfund[k] + tinc[k];
                timc[k] := round(tfund[k] * imc[y] / 12, 10);
                tfund[k] := tfund[k] - timc[k];
            end loop;

            policy_year := y; policy_month := pm; effective_age := p_age + y - 1;
            sum_assured := p_sum_assured; basic_contribution := v_contrib;
            allocation_percentage := alloc[y]; allocation_contribution := v_alloc;
            bid_offer := v_alloc - v_invest; invested_contribution := v_invest;
            mortality_rate1 := mort[y]; admin_charges := admin[y]; surrender_charge_rate := sc[y];
            sum_assured_at_risk1 := sar[1]; sum_assured_at_risk2 := sar[2]; sum_assured_at_risk3 := sar[3];
            mortality_charges1 := mc[1]; mortality_charges2 := mc[2]; mortality_charges3 := mc[3];
            investment_income1 := inc[1]; investment_income2 := inc[2]; investment_income3 := inc[3];
            im_charges1 := imcv[1]; im_charges2 := imcv[2]; im_charges3 := imcv[3];
            cash_value1 := fund[1]; cash_value2 := fund[2]; cash_value3 := fund[3];
            topup_contributon := v_topup; topup_cumulative := v_tcum; topup_allocation_contribution := v_topup;
            topup_bid_offer := v_topup * v_spread;
            topup_net_investment1 := v_topup * (1 - v_spread); topup_net_investment2 := topup_net_investment1;
            topup_net_investment3 := topup_net_investment1;
            topup_investment_income1 := tinc[1]; topup_investment_income2 := tinc[2]; topup_investment_income3 := tinc[3];
            topup_im_charges1 := timc[1]; topup_im_charges2 := timc[2]; topup_im_charges3 := timc[3];
            topup_cash_value1 := tfund[1]; topup_cash_value2 := tfund[2]; topup_cash_value3 := tfund[3];
            inflation_accumulated_contri := v_infacc;
            topup_inflation_adj_contri := round(v_topup * v_pv, 10);
            topup_inflation_accumu_contri := v_tinfacc;
            return next;
        end loop;
    end loop;
end
$$;
