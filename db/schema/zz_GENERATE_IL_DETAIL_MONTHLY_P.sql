-- GENERATE_IL_DETAIL_MONTHLY_P(P_ORG_ID, P_BRANCH_ID, P_MAIN_PRODUCT_CODE, P_SUB_PRODUCT_CODE,
-- P_ISSUE_COUNT, P_DOCUMENT_NO, P_DOCUMENT_YEAR, P_APPLICATION_ID, P_ILLUSTRATION_ID): the
-- month-by-month projection of an illustration (TK_ILLUSTRATIONHD_POS, keyed by the eight
-- illustration keys) into TK_ILLUSTRATIONDTL_MONTHLY_T, replacing its earlier rows.
-- Callers: IllustrationService (GenerateIllustrationDataForPOS after GENERATE_IL_DETAIL_POS_P,
-- CallGenerateIllustrationSP, GenerateIllustrationDataForAlteration) and
-- DocHeaderUtilityILAS.GenerateIllustration; the illustration id is 1 except from the POS screen.
-- The screens, exports and checks then read the monthly rows: POLICY_YEAR, POLICY_MONTH,
-- EFFECTIVE_AGE, SUM_ASSURED, BASIC_CONTRIBUTION, ALLOCATION_PERCENTAGE / _CONTRIBUTION,
-- BID_OFFER, INVESTED_CONTRIBUTION, MORTALITY_RATE1, ADMIN_CHARGES, SUM_ASSURED_AT_RISK1-3,
-- MORTALITY_CHARGES1-3, INVESTMENT_INCOME1-3, IM_CHARGES1-3, CASH_VALUE1-3 (the three growth
-- scenarios), SURRENDER_CHARGE_RATE, the TOPUP_ columns and the inflation columns
-- (ValidateNegativeIllustrationValues refuses negative cash values; the reverse calculation reads
-- the last month's CASH_VALUE2).
-- The projection (il_illustration_projection) takes from the header: AGE1, GENDER1,
-- POLICY_TERM, PAYMENT_TERM, PAYMENT_MODE, BASIC_CONTRIBUTION (annual; else the modal
-- contribution times the installments a year), SUM_COVERED_MODAL, the rate date
-- (PROPOSAL_ENTRY_DATE, else CREATION_DATE, else ISSUE_DATE) and the top-ups of TK_ILL_POS_FAP
-- (FAP_YEAR, FAP_AMOUNT).
create or replace procedure public.generate_il_detail_monthly_p(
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

    delete from tk_illustrationdtl_monthly_t x
    where x.org_id::text = p_org_id::text and x.branch_id::text = p_branch_id::text
      and x.main_product_code::text = p_main_product_code::text and x.sub_product_code::text = p_sub_product_code::text
      and x.issue_count::text = p_issue_count::text and x.document_no::text = p_document_no::text
      and x.document_year::text = p_document_year::text and x.application_id::text = p_application_id::text;

    insert into tk_illustrationdtl_monthly_t
        (org_id, branch_id, main_product_code, sub_product_code, document_year, issue_count, application_id, document_no,
         policy_year, policy_month, effective_age, sum_assured, basic_contribution, allocation_percentage,
         allocation_contribution, bid_offer, invested_contribution, mortality_rate1, admin_charges, surrender_charge_rate,
         sum_assured_at_risk1, sum_assured_at_risk2, sum_assured_at_risk3,
         mortality_charges1, mortality_charges2, mortality_charges3,
         investment_income1, investment_income2, investment_income3,
         im_charges1, im_charges2, im_charges3, cash_value1, cash_value2, cash_value3,
         topup_contributon, topup_cumulative, topup_allocation_contribution, topup_bid_offer,
         topup_net_investment1, topup_net_investment2, topup_net_investment3,
         topup_investment_income1, topup_investment_income2, topup_investment_income3,
         topup_im_charges1, topup_im_charges2, topup_im_charges3,
         topup_cash_value1, topup_cash_value2, topup_cash_value3,
         inflation_accumulated_contri, topup_inflation_adj_contri, topup_inflation_accumu_contri)
    select nullif(h.org_id::text, '')::numeric, nullif(h.branch_id::text, '')::numeric, nullif(h.main_product_code::text, '')::numeric, nullif(h.sub_product_code::text, '')::numeric, nullif(h.document_year::text, '')::numeric, nullif(h.issue_count::text, '')::numeric,
           nullif(h.application_id::text, '')::numeric, h.document_no,
           p.policy_year, p.policy_month, p.effective_age, p.sum_assured, p.basic_contribution, p.allocation_percentage,
           p.allocation_contribution, p.bid_offer, p.invested_contribution, p.mortality_rate1, p.admin_charges,
           p.surrender_charge_rate,
           p.sum_assured_at_risk1, p.sum_assured_at_risk2, p.sum_assured_at_risk3,
           p.mortality_charges1, p.mortality_charges2, p.mortality_charges3,
           p.investment_income1, p.investment_income2, p.investment_income3,
           p.im_charges1, p.im_charges2, p.im_charges3, p.cash_value1, p.cash_value2, p.cash_value3,
           p.topup_contributon, p.topup_cumulative, p.topup_allocation_contribution, p.topup_bid_offer,
           p.topup_net_investment1, p.topup_net_investment2, p.topup_net_investment3,
           p.topup_investment_income1, p.topup_investment_income2, p.topup_investment_income3,
           p.topup_im_charges1, p.topup_im_charges2, p.topup_im_charges3,
           p.topup_cash_value1, p.topup_cash_value2, p.topup_cash_value3,
           p.inflation_accumulated_contri, p.topup_inflation_adj_contri, p.topup_inflation_accumu_contri
    from il_illustration_projection(
             p_org_id, p_main_product_code, p_sub_product_code,
             coalesce(h.proposal_entry_date, h.creation_date, h.issue_date, localtimestamp)::date,
             nullif(h.age1::text, '')::numeric, h.gender1::text, nullif(h.policy_term::text, '')::numeric::int,
             nullif(h.payment_term::text, '')::numeric::int, h.payment_mode::text,
             coalesce(nullif(nullif(h.basic_contribution::text, '')::numeric, 0),
                      nullif(h.basic_contribution_modal::text, '')::numeric * v_n),
             nullif(h.sum_covered_modal::text, '')::numeric, v_tops) p;
end
$$;
