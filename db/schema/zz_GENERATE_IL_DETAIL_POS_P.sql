-- GENERATE_IL_DETAIL_POS_P(P_ORG_ID, P_BRANCH_ID, P_MAIN_PRODUCT_CODE, P_SUB_PRODUCT_CODE,
-- P_ISSUE_COUNT, P_DOCUMENT_NO, P_DOCUMENT_YEAR, P_APPLICATION_ID, P_ILLUSTRATION_ID): the yearly
-- projection of an illustration (TK_ILLUSTRATIONHD_POS) into TK_ILLUSTRATIONDTL_POS, one row per
-- policy year with ILLUSTRATION_ID, replacing the illustration's earlier rows.
-- Caller IllustrationService.GenerateIllustrationDataForPOS (before GENERATE_IL_DETAIL_MONTHLY_P).
-- The yearly rows are read by the illustration screens, exports and inflation / top-up views and
-- copied into the proposal (IL_DOC_ILLUSTRATION_DTL_T) when the illustration becomes a proposal.
-- A year is the sum (contributions, charges, income) or the year-end value (cash values, sums at
-- risk, top-up fund) of the monthly projection GENERATE_IL_DETAIL_MONTHLY_P writes
-- (il_illustration_projection, same header inputs). Besides the monthly columns it fills:
-- SUM_ASSURED_AT_RISK / MORTALITY_CHARGES (scenario 2), WAQALA_CHARGES (the unallocated part of
-- the contributions), PTF_SURPLUS / CONTINGENCY_MARGIN / REINS_AMOUNT 0, SURRENDER_VALUE
-- (scenario 2 cash value less the surrender charge), SV_PAYABLE1-3 0 and DEATH_BENEFIT1-3 = the
-- year-end sum at risk (so cash value + DEATH_BENEFIT is the death benefit, as the screens add).
create or replace procedure public.generate_il_detail_pos_p(
    p_org_id            numeric,
    p_branch_id         numeric,
    p_main_product_code varchar,
    p_sub_product_code  varchar,
    p_issue_count       varchar,
    p_document_no       varchar,
    p_document_year     varchar,
    p_application_id    varchar,
    p_illustration_id   numeric)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    h      record;
    v_tops numeric[] := '{}';
    v_n    int;
begin
    select * into h from tk_illustrationhd_pos i
    where i.org_id::text = p_org_id::text and i.branch_id::text = p_branch_id::text
      and i.main_product_code::text = p_main_product_code::text and i.sub_product_code::text = p_sub_product_code::text
      and i.issue_count::text = p_issue_count::text and i.document_no::text = p_document_no::text
      and i.document_year::text = p_document_year::text and i.application_id::text = p_application_id::text;
    if not found then
        raise exception 'Illustration % / % not found', p_document_no, p_document_year;
    end if;

    select coalesce(array_agg(coalesce(f.amount, 0) order by yr.y), '{}') into v_tops
    from generate_series(1, coalesce(nullif(h.policy_term::text, '')::numeric::int, 0)) yr(y)
    left join (select fap_year::int as y, sum(nullif(fap_amount::text, '')::numeric) as amount from tk_ill_pos_fap x
               where x.org_id::text = p_org_id::text and x.branch_id::text = p_branch_id::text
                 and x.main_product_code::text = p_main_product_code::text and x.sub_product_code::text = p_sub_product_code::text
                 and x.issue_count::text = p_issue_count::text and x.document_no::text = p_document_no::text
                 and x.document_year::text = p_document_year::text and x.application_id::text = p_application_id::text
               group by fap_year) f on f.y::text = yr.y::text;

    v_n := case upper(coalesce(h.payment_mode::text, 'A')) when 'M' then 12 when 'Q' then 4 when 'H' then 2 else 1 end;

    delete from tk_illustrationdtl_pos x
    where x.org_id::text = p_org_id::text and x.branch_id::text = p_branch_id::text
      and x.main_product_code::text = p_main_product_code::text and x.sub_product_code::text = p_sub_product_code::text
      and x.issue_count::text = p_issue_count::text and x.document_no::text = p_document_no::text
      and x.document_year::text = p_document_year::text and x.application_id::text = p_application_id::text;

    insert into tk_illustrationdtl_pos
        (org_id, branch_id, main_product_code, sub_product_code, document_year, issue_count, application_id, document_no,
         illustration_id, policy_year, effective_age, sum_assured, basic_contribution, invested_contribution,
         allocation_percentage, allocation_contribution, bid_offer, mortality_rate1, admin_charges, surrender_charge_rate,
         sum_assured_at_risk, mortality_charges, ptf_surplus, waqala_charges, contingency_margin, reins_amount,
         sum_assured_at_risk1, sum_assured_at_risk2, sum_assured_at_risk3,
         mortality_charges1, mortality_charges2, mortality_charges3,
         investment_income1, investment_income2, investment_income3,
         im_charges1, im_charges2, im_charges3, cash_value1, cash_value2, cash_value3,
         surrender_value, sv_payable1, sv_payable2, sv_payable3, death_benefit1, death_benefit2, death_benefit3,
         topup_contributon, topup_cumulative, topup_cash_value1, topup_cash_value2, topup_cash_value3)
    with p as (select * from il_illustration_projection(
             p_org_id, p_main_product_code, p_sub_product_code,
             coalesce(h.proposal_entry_date, h.creation_date, h.issue_date, localtimestamp)::date,
             nullif(h.age1::text, '')::numeric, h.gender1::text, nullif(h.policy_term::text, '')::numeric::int,
             nullif(h.payment_term::text, '')::numeric::int, h.payment_mode::text,
             coalesce(nullif(nullif(h.basic_contribution::text, '')::numeric, 0),
                      nullif(h.basic_contribution_modal::text, '')::numeric * v_n),
             nullif(h.sum_covered_modal::text, '')::numeric, v_tops)),
    s as (
        select policy_year, sum(basic_contribution) basic_contribution, sum(invested_contribution) invested_contribution,
               sum(allocation_contribution) allocation_contribution, sum(bid_offer) bid_offer,
               sum(admin_charges) admin_charges,
               sum(mortality_charges1) mc1, sum(mortality_charges2) mc2, sum(mortality_charges3) mc3,
               sum(investment_income1) ii1, sum(investment_income2) ii2, sum(investment_income3) ii3,
               sum(im_charges1) im1, sum(im_charges2) im2, sum(im_charges3) im3,
               sum(topup_contributon) topup_contributon
        from p group by policy_year)
    select nullif(h.org_id::text, '')::numeric, nullif(h.branch_id::text, '')::numeric, nullif(h.main_product_code::text, '')::numeric, nullif(h.sub_product_code::text, '')::numeric, nullif(h.document_year::text, '')::numeric, nullif(h.issue_count::text, '')::numeric,
           nullif(h.application_id::text, '')::numeric, h.document_no, p_illustration_id,
           e.policy_year, e.effective_age, e.sum_assured, s.basic_contribution, s.invested_contribution,
           e.allocation_percentage, s.allocation_contribution, s.bid_offer, e.mortality_rate1, s.admin_charges,
           e.surrender_charge_rate,
           e.sum_assured_at_risk2, s.mc2, 0, s.basic_contribution - s.allocation_contribution, 0, 0,
           e.sum_assured_at_risk1, e.sum_assured_at_risk2, e.sum_assured_at_risk3,
           s.mc1, s.mc2, s.mc3, s.ii1, s.ii2, s.ii3, s.im1, s.im2, s.im3,
           e.cash_value1, e.cash_value2, e.cash_value3,
           e.cash_value2 * (1 - e.surrender_charge_rate), 0, 0, 0,
           e.sum_assured_at_risk1, e.sum_assured_at_risk2, e.sum_assured_at_risk3,
           s.topup_contributon, e.topup_cumulative, e.topup_cash_value1, e.topup_cash_value2, e.topup_cash_value3
    from p e join s on s.policy_year = e.policy_year
    where e.policy_month = 12
    order by e.policy_year;
end
$$;
